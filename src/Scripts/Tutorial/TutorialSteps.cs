using System;
using System.Collections.Generic;
using System.Diagnostics;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug=UnityEngine.Debug;

namespace App
{
	public class TutorialSteps
	{
		public List<TutorialStep> steps;
		public TutorialStep currentStep = TutorialStep.NULL;
		public int currentStepIndex = -1;


		public Action onComplete;
		public Action<TutorialStep> onStep;
		
		Dictionary<string, Action> actions;
		

		public TutorialSteps(TutorialType tutorial)
		{
			// The list is shared with the asset, not copied.
			steps = tutorial.steps;

			Injector.Inject(this);
		}

		public TutorialStep CurrentStep
		{
			get{ return currentStep; }
			set{ Set(value); }
		}

		
		/// <summary>
		/// Assign (dictionary) of actions to be called before each step
		/// </summary>
		public void Actions(Dictionary<string, Action> actions)
		{
			this.actions = actions;
		}



		/// <summary>
		/// Initial step
		/// </summary>
		public void Start()
		{
			currentStepIndex = -1;
			Next();
		}
		public void Reset()
		{
			// Same as Start();
			currentStepIndex = -1;

			// Do not call Next()
		}
		

		/// <summary>
		/// Jump to next step
		/// </summary>
		public virtual TutorialStep Next()
		{
			currentStepIndex++;
				
			Mathf.Clamp(currentStepIndex, 0, steps.Count);


			// Every Next past the end sets NULL and fires onComplete again.
			if(currentStepIndex >= steps.Count)
			{
				currentStep = TutorialStep.NULL;
				Complete();
			}
			else
			{
				Set(steps[currentStepIndex]);
			}

			return currentStep;
		}


		/// <summary>
		/// All steps complete!
		/// </summary>
		private void Complete()
		{
			Debug.Log("All steps complete!");

			// onComplete must be assigned before the last step is passed.
			onComplete.Invoke();
		}



		/// <summary>
		/// Immediatelly switch to another step
		/// </summary>
		public void Set(string id)
		{
			var step = steps.Find(item => item.id == id);
			
			if(step == null)
			{
				Debug.LogError("Step not found: '"+id+"'");
				return;
			}

			Set(step);
		}
		public void Set(TutorialStep step)
		{
			Debug.Log("Step '"+ step.id +"'");
			currentStep = step;
			// Taken from the list so Next continues after a step jumped to by id.
			currentStepIndex = steps.IndexOf(step);
			

			
			/// Call any action assigned for/before this step
			if(actions != null 
			   && actions.ContainsKey(currentStep.id))
			{
				// Step actions run before onStep is raised.
				actions[currentStep.id]();
			}
			
			
			
			/// Trigger event
			if(onStep != null)
			{
				onStep.Invoke(step);
			}

		}

		
	}
}
