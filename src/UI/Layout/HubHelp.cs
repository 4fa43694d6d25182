/*
 * Holds the hub's help on/off state and raises onShowHelp or onHideHelp with the hub's current
 * section whenever it is switched.
 */
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;

namespace UI
{
    [RequireComponent(typeof(Hub))]
    public class HubHelp: MonoBehaviour
    {
        /// <summary>
        /// Toggle reads this flag to choose between Show and Hide.
        /// </summary>
        [ReadOnly]
        public bool help;
        private Hub hub;
        public Hub.HubEvent onShowHelp = new Hub.HubEvent();
        public Hub.HubEvent onHideHelp = new Hub.HubEvent();

        void Start()
        {
            // Show and Hide read hub, so they rely on Start having run first.
            hub = GetComponent<Hub>();
        }

        public void Toggle()
        {
            if(help)
            {
                Hide();
            }else
            {
                Show();
            }
        }

        public void Show()
        {
            help = true;
            onShowHelp.Invoke(hub.currentSection);
        }

        public void Hide ()
        {
            help = false;
            onHideHelp.Invoke(hub.currentSection);
        }
    }
}
