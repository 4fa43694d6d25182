/*
 * Computes the screen diagonal in inches from the pixel size and DPI, then caches it in a static
 * field; the -1 start value makes the first call do the computation.
 */
using UnityEngine;

namespace App
{
    public class DeviceInfo : MonoBehaviour
    {
        static float diagonalInches = -1;

        public static float DiagonalInches()
        {
            if (diagonalInches > 0) return diagonalInches;

            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

            Debug.Log("Getting device inches: " + diagonalInches);

            return diagonalInches;
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
