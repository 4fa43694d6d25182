// Stand-in for the "Unbiased Time" asset's clock singleton (asset not available here).
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;

	public long timeOffset;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("UnbiasedTimeManager");
				instance = go.AddComponent<UnbiasedTime>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now.AddSeconds(-1.0 * timeOffset);
	}
}
