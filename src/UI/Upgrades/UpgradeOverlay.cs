/*
 * Plays the level-up celebration for a unit. Start injects the workshop, and Init then reads the
 * unit's current bonus level and starts two timelines side by side. A DOTween sequence flashes the
 * unit image, pulses the star and shows the next level number. An ActionQueue runs the upgrade
 * animation of each qualifying stat box in turn. When the queue reports completion, the handler
 * unsubscribes itself and invokes the caller's onComplete callback.
 */
using DG.Tweening;
using LorvaTor.Injection;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class UpgradeOverlay : MonoBehaviour
    {
        #region Member Fields

        /// <summary>
        /// Stays null until Injector.Inject runs in Start.
        /// </summary>
        [Inject(debug = false)] private App.Workshop workshop;

        public Transform statBoxContainer;
        public Image unitImage;
        public Image star;
        public Text levelNum;
        public ActionQueue actionQueue;
        public VfxRenderer vfx;

        private int curLevel;
        private UnityAction onComplete;

        #endregion
        
        #region  Unity

        private void Start()
        {
            Injector.Inject(this);
        }

        #endregion

        #region Public

        public void Init(App.UnitType unit, UnityAction onComplete)
        {
            // If Init is called before Start has injected, it only logs a warning, and onComplete
            // is never invoked.
            if (workshop == null)
            {
                Debug.LogWarning("Workshop reference is null. There might not have been an injection.");
                return;
            }

            this.onComplete = onComplete;
            // The stored bonus is the level before the upgrade, so the number shown is curLevel +
            // 1.
            curLevel = workshop.GetBonus(unit);

            StartAnimation();
        }

        #endregion

        #region Local

        private void StartAnimation()
        {
            Sequence sequence = DOTween.Sequence();
            // The inserted callback fires at 0.2s without lengthening the appended star timeline.
            sequence.InsertCallback(.2f, () =>
            {
                unitImage.transform.DOScale(1.1f, .1f);
                unitImage.transform.DOScale(1, .1f).SetDelay(.1f);
                ColorTweaks col = unitImage.GetComponent<ColorTweaks>();
                col.addColor = Color.white;
                col.SetSaturation(1);
                col.SetAdd(0);
                col.brightness = 1;
                ColorAnimations.DoFlash(col, .55f, null, 1);
            });
            sequence.Append(star.rectTransform.DOScale(1.5f, .1f).SetEase(Ease.InQuint).SetDelay(.1f));
            // Swaps the number at the star's peak scale, between the grow and shrink tweens.
            sequence.AppendCallback(() =>
            {
                levelNum.text = (curLevel + 1).ToString();
            });
            sequence.Append(star.rectTransform.DOScale(1f, .4f).SetEase(Ease.OutQuint).SetDelay(.15f));

            for (int i = 0; i < statBoxContainer.childCount; i++)
            {
                StatsBoxItem item = statBoxContainer.GetChild(i).GetComponent<StatsBoxItem>();
                
                // Only active children marked hasAnUpgrade are queued, in child order.
                if (item != null && item.gameObject.activeSelf && item.hasAnUpgrade)
                    actionQueue.Add(() =>
                    {
                        // The item is declared inside the loop body, so each closure captures its
                        // own item. Passing EndItem as the completion callback ties the queue to
                        // this animation.
                        item.UpgradeAnim(1, actionQueue.EndItem);
                    }, item.transform);
            }
            
            // The listener is removed again in OnQueueComplete, so a later run does not invoke it
            // twice.
            actionQueue.onQueueCompleted.AddListener(OnQueueComplete);
            sequence.Play();
            actionQueue.Play();
        }

        private void OnQueueComplete()
        {
            actionQueue.onQueueCompleted.RemoveListener(OnQueueComplete);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        #endregion
    }
}
