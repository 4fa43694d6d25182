// Stand-in for I2 Localization's LanguageSource component (I2 Localization, not available here).
using UnityEngine;

namespace I2.Loc
{
	public class LanguageSource : MonoBehaviour
	{
	}
}
