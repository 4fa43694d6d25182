/*
 * Shows one stat's upgrade: UpdateInfo sets the title and icon and displays the old value (current
 * minus the gain). Animate then pops the icon, slides and fades the panel in, and counts the
 * number up to the new value. It finally fades out the "+gain" label.
 */
using App;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class UpgradeItem : MonoBehaviour
    {
        #region Member Fields

        public Localize title;
        public Image icon;
        public Text text;
        public Text textAdd;
        public RectTransform mover;
        public string format;

        private Stat stat;
        private float prevValue;
        private float difference;

        #endregion

        #region Unity

        private void Start()
        {
        }

        #endregion

        #region Local

        public void UpdateInfo(Stat stat, float difference)
        {
            this.stat = stat;
            this.difference = difference;

            title.SetTerm(Localization.GetStat(stat));
            icon.sprite = stat.type.icon;
            // Worked example: value 12 with difference 2 starts the display at 10 and counts up to
            // 12.
            prevValue = stat.value - difference;
            UpdateDisplay(prevValue);
            Animate();
        }

        private void UpdateDisplay(float display)
        {
            // Rounds to two decimals before conversion, e.g. 3.14159 → 314.159 → 314 → 3.14.
            display = stat.type.GetDisplayValue(Mathf.Round(display * 100) / 100);
            text.text = stat.type.Format(display);
            textAdd.text = $"+{stat.type.GetDisplayValue(difference)}";
        }

        private void Animate()
        {
            icon.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            icon.rectTransform.DOScale(1, .2f).SetEase(Ease.InQuad).SetDelay(.1f);
            // From() makes these run from the given values to the current ones. The panel fades in
            // from transparent and rises from 20 units below, so mover must carry a CanvasGroup.
            mover.GetComponent<CanvasGroup>().DOFade(0, .3f).From().SetEase(Ease.Linear).SetDelay(.2f);
            mover.DOLocalMoveY(mover.localPosition.y - 20, .3f).From().SetEase(Ease.InQuint).SetDelay(.2f);
            // The count-up starts at 0.65s, after the 0.5s slide-in ends, and calls UpdateDisplay
            // every frame.
            DOTween.To(() => prevValue, x =>
            {
                UpdateDisplay(x);
            }, stat.value, .6f).SetDelay(.65f).OnComplete(() =>
            {
                textAdd.DOFade(0, .75f).SetDelay(.5f);
            });
        }

        #endregion
    }
}
