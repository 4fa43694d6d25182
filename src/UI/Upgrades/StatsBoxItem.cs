/*
 * One row of a stats box, with a localized title, an icon and a formatted value, plus a
 * "+difference" label shown only when the preview's display value is higher than the current one.
 * UpgradeAnim pops the icon and counts the displayed value up to the stored preview.
 */
using System;
using App;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class StatsBoxItem : MonoBehaviour
    {
        #region Member Fields

        public Localize title;
        public Image icon;
        public Text text;
        public Text previewText;

        [HideInInspector]
        public bool hasAnUpgrade;

        [NonSerialized]
        public Stat stat;
        private float previewValue;

        #endregion

        #region Local

        public void UpdateInfo(Stat stat)
        {
            this.stat = stat;
            title.SetTerm(Localization.GetStat(stat));
            icon.sprite = stat.type.icon;
            UpdateDisplay(stat.value);
            SetPreview(stat.value);
        }

        public void SetPreview(float value)
        {
            previewValue = value;
            // The difference is taken on display values, so a preview equal to or lower than the
            // current value hides the label and clears hasAnUpgrade.
            float difference = stat.type.GetDisplayValue(value) - stat.type.GetDisplayValue(stat.value);
            hasAnUpgrade = difference > 0;
            previewText.text = hasAnUpgrade ? "+" + difference : string.Empty;
            previewText.gameObject.SetActive(hasAnUpgrade);
        }

        public void UpgradeAnim(float duration, Action onComplete)
        {
            // Only the text moves; stat keeps its old value, so later displays and previews still
            // start from it.
            float display = stat.value;
            hasAnUpgrade = false;
            icon.transform.DOScale(1.3f, .15f).SetEase(Ease.OutQuint);
            // The second scale tween waits 0.15 s, so the icon grows to 1.3 and returns to 1 over
            // 0.3 s in all.
            icon.transform.DOScale(1, .15f).SetDelay(.15f);
            DOTween.To(() => display, x =>
            {
                display = x;
                UpdateDisplay(x);
            }, previewValue, duration).SetEase(Ease.OutQuint).OnComplete(() =>
            {
                previewText.gameObject.SetActive(false);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        private void UpdateDisplay(float display)
        {
            text.text = stat.type.Format(stat.type.GetDisplayValue(display));
        }

        #endregion
    }
}
