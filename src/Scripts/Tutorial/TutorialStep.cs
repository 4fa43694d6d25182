/*
 * Serializable tutorial step data: its id, type, message count and whether a dialog is shown.
 */
using System;
using System.Diagnostics;
using LorvaTor.Injection;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug=UnityEngine.Debug;

namespace App
{
	[Serializable]
	public class TutorialStep
	{
		public string id;
		public StepType type;
		public int messages;
		public bool showDialog = true;
		
		/// <summary>
		/// Shared placeholder used before the first step and after the last.
		/// </summary>
		public static TutorialStep NULL = new TutorialStep();



		public enum StepType
		{			
			auto,
			dialog
		}
	}
}
