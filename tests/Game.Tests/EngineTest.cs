/*
 * Gives each test its own GUID-named temp data folder, a freshly reset engine and a time scale of
 * 1.
 */
using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	public abstract class EngineTest
	{
		protected EngineTest()
		{
			Environment.SetEnvironmentVariable("SOUR_DATA_PATH", Path.Combine(Path.GetTempPath(), "sour-" + Guid.NewGuid().ToString("N")));
			Engine.Reset();
			Time.timeScale = 1;
		}
	}
}
