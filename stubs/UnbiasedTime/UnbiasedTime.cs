// Stand-in for the "Unbiased Time" asset's clock singleton (asset not available here): the device clock, advancing with the player's frames.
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
		return Engine.started.AddSeconds(Engine.unscaledTime - timeOffset);
	}
}
