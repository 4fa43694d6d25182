// Stand-in for the "Unbiased Time" asset's clock singleton (asset not available here): the device clock, advancing with the player's frames and never going back between runs.
using System;
using System.IO;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;

	public long timeOffset;

	string saved;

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

	void Awake()
	{
		saved = Path.Combine(Application.persistentDataPath, "UnbiasedTime.txt");
		long last;
		if (File.Exists(saved) && long.TryParse(File.ReadAllText(saved), out last) && last > Now().Ticks)
		{
			Engine.started = Engine.started.AddTicks(last - Now().Ticks);
		}
	}

	void OnDestroy()
	{
		File.WriteAllText(saved, Now().Ticks.ToString());
	}

	public DateTime Now()
	{
		return Engine.started.AddSeconds(Engine.unscaledTime - timeOffset);
	}
}
