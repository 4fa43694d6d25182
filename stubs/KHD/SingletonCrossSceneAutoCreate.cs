// Stand-in for KHD's SingletonCrossSceneAutoCreate (KHD Flurry plugin, not available here).
using UnityEngine;

namespace KHD
{
	public class SingletonCrossSceneAutoCreate<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>();
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
