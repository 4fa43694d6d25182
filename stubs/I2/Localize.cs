// Stand-in for I2 Localization's Localize component (I2 Localization, not available here).
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		[SerializeField]
		string mTerm = string.Empty;

		string localizedTerm, localizedLanguage;

		public string Term
		{
			get { return mTerm; }
		}

		public void SetTerm(string primary)
		{
			SetTerm(primary, null);
		}

		/// <summary>
		/// The secondary argument is ignored, unlike I2, which keeps it as the secondary term.
		/// </summary>
		public void SetTerm(string primary, string secondary)
		{
			if (primary != null)
				mTerm = primary;
			OnLocalize(true);
		}

		void OnEnable()
		{
			OnLocalize(false);
		}

		void OnLocalize(bool force)
		{
			var text = GetComponent<Text>();
			if (string.IsNullOrEmpty(mTerm) || text == null)
				return;
			if (!force && localizedTerm == mTerm && localizedLanguage == LocalizationManager.CurrentLanguage)
				return;
			localizedTerm = mTerm;
			localizedLanguage = LocalizationManager.CurrentLanguage;
			text.text = LocalizationManager.GetTermTranslation(mTerm);
		}
	}
}
