/*
 * Picks a CanvasScaler reference resolution once, at Awake, from the device class. Desktops take
 * the desktop value, and any other device type is split by screen diagonal into the tablet or
 * phone value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(CanvasScaler))]
    public class DeviceScaleAdjuster: MonoBehaviour
    {
        /// <summary>
        /// All three defaults are the same 1024x768, so the choice only changes anything if these
        /// statics are reassigned before Awake runs.
        /// </summary>
        public static Vector2 DesktopReferenceResolution = new Vector2(1024, 768);
        public static Vector2 TabletReferenceResolution = new Vector2(1024, 768);
        public static Vector2 PhoneReferenceResolution = new Vector2(1024, 768);

        private void Awake()
        {
            var newValue = DesktopReferenceResolution;

            switch (SystemInfo.deviceType)
            {
                case DeviceType.Desktop:
                    newValue = DesktopReferenceResolution;
                    break;
                default:
                    if (App.DeviceInfo.DiagonalInches() > 6)
                    {
                        newValue = TabletReferenceResolution;
                    }
                    else
                    {
                        newValue = PhoneReferenceResolution;
                    }
                    break;
            }

            GetComponent<CanvasScaler>().referenceResolution = newValue;
        }
    }
}
