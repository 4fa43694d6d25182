// Stand-in for I2 Localization's Localize component (I2 Localization, not available here).
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		[SerializeField]
		string mTerm = string.Empty;

		public string Term
		{
			get { return mTerm; }
		}

		public void SetTerm(string primary)
		{
			SetTerm(primary, null);
		}

		public void SetTerm(string primary, string secondary)
		{
			if (primary != null)
				mTerm = primary;
			OnLocalize();
		}

		void OnEnable()
		{
			OnLocalize();
		}

		void OnLocalize()
		{
			var text = GetComponent<Text>();
			if (!string.IsNullOrEmpty(mTerm) && text != null)
				text.text = LocalizationManager.GetTermTranslation(mTerm);
		}
	}
}
