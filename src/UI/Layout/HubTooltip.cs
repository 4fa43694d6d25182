using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class HubTooltip : TooltipArea
    {
        [Tooltip("Leave null if you want this tooltip to appear in all hub sections")]
        public HubSection hubSection;

        protected override void Start()
        {
            base.Start();

            // Injection runs after base.Start.
            Injector.Inject(this);

            // Without a hub no listeners are added, so this tooltip never reacts to help mode.
            if (Hub.main == null)
            {
                Debug.LogWarning("No hub available");
                return;
            }

            Hub.main.help.onShowHelp.AddListener(OnShowHelp);
            Hub.main.help.onHideHelp.AddListener(OnHideHelp);
        }
        
        void OnShowHelp(HubSection hubSection) {
            // A null hubSection matches every section.
            if(this.hubSection == hubSection || this.hubSection == null) {
                Show();
            }
        }
        
        /// <summary>
        /// Hiding ignores the section, unlike showing.
        /// </summary>
        void OnHideHelp(HubSection hubSection) {
            if (!isVisible) { //This condition is important because the tooltip could still be visible due to holding down on the tooltip area
                Hide();
            }
        }
        
        //Overridden so when pressing a HelpTooltip the tooltip doesn't just disappear. It would be odd to disallow the player to read the tooltip
        public override void OnPointerClick(PointerEventData eventData)
        {
           
        }
    }
}
