using UnityEngine;

namespace LorvaTor
{
	// Force Unity to inspect a variable as a readonly
	public class ReadOnlyAttribute : PropertyAttribute {}
}
