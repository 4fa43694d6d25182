using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// Define a tutorial, what steps and other stuff is needed
	/// </summary>
	public class TutorialType : ScriptableObject
	{
		
		/// <summary>
		/// Set by TutorialState.Complete and cleared by Reset; it is stored on the asset, not on a
		/// state.
		/// </summary>
		[LorvaTor.ReadOnly]
		public bool isComplete = false;
		
		public string id;
		
		/// <summary>
		/// Add these to make TutorialSteps
		/// </summary>
		public List<TutorialStep> steps;
		
		
		public void Reset()
		{
			isComplete = false;
		}
		
		
	}
}
