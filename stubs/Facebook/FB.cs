// Stand-in for the Facebook SDK's FB class (Facebook SDK for Unity, not available here).
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			Debug.Log("Facebook: Init");
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("Facebook: ActivateApp");
		}
	}
}
