/*
 * Base for tutorial states. Init injects the scene and device controls and builds TutorialSteps
 * from the TutorialType, and Enter starts the first step. Each step runs a matching Step_<id>
 * method, found by reflection on the subclass, and shows its localized dialog. Dialog steps wait
 * for clicks on the overlay and advance when the dialog hides. After the last step, Complete marks
 * the type complete, Exit restores controls and starts a timer, and Update calls ExitComplete
 * after exitDelay seconds of unscaled time to hide the scene elements and raise onExitComplete.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using I2.Loc;
using LorvaTor;
using LorvaTor.Injection;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// No data, all fetched from TutorialType (ScriptableObject)
	/// </summary>
	public abstract class TutorialState : IState
	{
		public Action<TutorialState> onComplete;
		public Action<TutorialState> onStart;
		public Action<TutorialState> onExitComplete;
		

		public TutorialType type;
		public TutorialSteps steps;
		public TutorialStep currentStep;

		/// <summary>
		/// Seconds of unscaled time between Exit and ExitComplete.
		/// </summary>
		public float exitDelay = 2f;

		public bool cancelled;

		protected StatePhase phase;
		protected float completeExitIn;

		[Inject(false)]
		protected TutorialScene scene;

		[Inject(false)]
		protected DeviceControls deviceControls;



		public StatePhase Phase{ get{ return phase; }}




		protected DialogBox dialog;







		public virtual void Init(TutorialType type)
		{
			Injector.Inject(this);

			// Needs the injected scene, so Init must run after the TutorialScene is bound and
			// before Enter.
			dialog = scene.dialog;

			this.type = type;

			InitSteps();
		}


		public virtual bool CanStart()
		{
			// Override ...
			return true;
		}




		/// <summary>
		/// Resets steps and "complete" boolean
		/// </summary>
		public virtual void Reset()
		{
			type.isComplete = false;
			
			if(steps != null)
			{
				steps.Reset();
			}
		}

		public virtual void Update()
		{
			if(completeExitIn > 0)
			{
				completeExitIn -= Time.unscaledDeltaTime;

				// Example: with exitDelay 2, ExitComplete runs on the first frame after 2 seconds
				// have passed.
				if(completeExitIn <= 0)
				{
					ExitComplete();
				}
			}
		}

		public virtual void Skip()
		{
			Complete(true);
		}
		public virtual void Cancel()
		{
			// Ends without the exit delay and without marking the type complete.
			cancelled = true;
			Exit();
			ExitComplete();
		}


		protected virtual void Complete(bool exit = true)
		{
			// This guard makes onComplete fire only on the first completion, even if Skip is
			// followed by the last step.
			if(!type.isComplete)
			{
				type.isComplete = true;

				if(onComplete != null)
				{
					onComplete.Invoke(this);
				}
			}

			if(exit)
			{
				Exit();
			}
			
		}








		/// <summary>
		/// Begin state
		/// </summary>
		public virtual void Enter()
		{
			phase = StatePhase.Enter;


			if(steps != null)
			{
				// Starting the steps runs the first step's OnStep before onStart listeners are
				// told.
				steps.Start();
			}

			
			if(onStart != null)
			{
				onStart.Invoke(this);
			}



			if(deviceControls != null)
			{
				// Scene controller actions are off while the tutorial runs, and Escape is routed
				// to OnEscapePressed.
				deviceControls.sceneControllerActions = false;
				deviceControls.onEscape.AddListener(OnEscapePressed);
			}

			EnterTransition();
		}
		protected virtual void EnterTransition()
		{
			EnterComplete();
		}
		protected virtual void EnterComplete()
		{
			// Moves to Update only if Exit did not begin during the enter transition.
			if(phase == StatePhase.Enter)
			{
				phase = StatePhase.Update;
			}
		}








		/// <summary>
		/// Begin exit
		/// </summary>
		public virtual void Exit()
		{
			phase = StatePhase.Exit;

			if(deviceControls != null)
			{
				deviceControls.sceneControllerActions = true;
				deviceControls.onEscape.RemoveListener(OnEscapePressed);
			}

			ExitTransition();
		}
		protected virtual void ExitTransition()
		{
			completeExitIn = exitDelay;
		}
		protected virtual void ExitComplete()
		{
			phase = StatePhase.Complete;
			
			// The callbacks and the scene reference are dropped so a finished state stays
			// detached.
			onComplete = null;
			dialog.OnChange.RemoveListener(OnDialogStepChange);
			

			if(scene != null)
			{
				scene.HideAll();
			}
			scene = null;



			if(onExitComplete != null)
			{
				onExitComplete.Invoke(this);
			}
		}







		/// <summary>
		/// TutorialType has steps? Create TutorialSteps from them
		/// </summary>
		protected virtual void InitSteps()
		{
			// Without steps, the steps field stays null: Enter skips starting them and Next only
			// logs an error.
			if(type.steps == null || type.steps.Count == 0) return;

			steps = new TutorialSteps(type);
			steps.onStep = OnStep;
			steps.onComplete = OnStepsComplete;
		}
		




		/// <summary>
		/// For interactive tutorial:
		/// Triggers next step from the TutorialSteps, for use on game scene tutorial controllers
		/// </summary>
		public virtual void Next()
		{
			if(steps == null)
			{
				Debug.LogError("No steps");
				return;
			}
			steps.Next();
		}
		protected virtual void OnStepsComplete()
		{
			Complete();
		}
		
		/// <summary>
		/// Called from steps.Next()
		/// </summary>
		protected virtual void OnStep(TutorialStep step)
		{
			currentStep = step;
			// Drops the message-change hook of the previous multi-message step.
			dialog.OnChange.RemoveListener(OnDialogStepChange);

			// Auto steps must have a Step_<id> method and log an error if none exists; dialog
			// steps may leave it out. For example, id "intro" runs Step_intro.
			var required = (step.type == TutorialStep.StepType.auto);
			RunMethod("Step_"+step.id, required);

			if(step.showDialog)
			{
				ShowStepDialog(step);
			}
			else
			{
				dialog.Hide();

				if(step.type == TutorialStep.StepType.dialog)
				{
					Debug.LogWarning("Step "+step.id+" will be waiting ShowStepDialog()");
				}
			}
		}

		/// <summary>
		/// Check for a method "Step_testStep"
		/// </summary>
		protected void RunMethod(string methodName, bool required)
		{
			// Check if a step has a corresponding Step_xyz method and run it

			var type = GetType();
			// Only non-public instance methods of the runtime type are searched.
			var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);

			if(method == null && required)
			{
				Debug.LogError("Method '"+ methodName +"' not found on "+type);
			}
			
			if(method != null)
			{
				method.Invoke(this, null);
			}
		}






		/// <summary>
		/// Shows the corresponding Tutorial/tuto_stepId message(s)
		/// </summary>
		protected void ShowStepDialog(TutorialStep step)
		{
			// Dialog steps show the button and auto steps do not.
			var auto = (step.type == TutorialStep.StepType.dialog);


			if(step.messages > 1)
			{
				/// Start a dialog sequence (multiple messages per step)

				var messages = new List<string>();
				// Example: id "intro" with 3 messages gives the keys Tutorial/tuto_intro_1 to
				// Tutorial/tuto_intro_3.
				for (var i = 0; i < step.messages; i++)
				{
					// Draw messages from id_1, id_2, etc...
					messages.Add("Tutorial/tuto_" +step.id+"_"+(i+1));
				}

				dialog.Show(messages, auto);

				// Attached after Show, so the first message's OnChange has already passed, and
				// later messages run Step_<id>_<index>.
				dialog.OnChange.AddListener(OnDialogStepChange);
			}
			else
			{
				/// Single dialog (single message)

				dialog.Show("Tutorial/tuto_" +step.id, auto);
			}


			if(step.type == TutorialStep.StepType.dialog)
			{
				/// Message must be clicked to complete step

				dialog.SetInteractable(false);
				
				// The bubble ignores raycasts so clicks reach the overlay, and the step advances
				// through OnDialogStep when the dialog hides.
				scene.ClickAnywhere(OnClickAnywhere);
				dialog.OnHide.AddListener(OnDialogStep);
			}
			else
			{
				dialog.SetInteractable(true);
			}

		}

		private void OnClickAnywhere()
		{
			var hasNext = dialog.TryNext();

			var button = dialog.button.GetComponent<ButtonEffects>();
			button.Ok();

			// Waits for the next click unless the last message was just passed, in which case the
			// dialog hid and the step moves on; a debounced click also waits again.
			if(dialog.HasNext() || !hasNext)
			{
				scene.ClickAnywhere(OnClickAnywhere);
			}
		}


		protected virtual void OnEscapePressed()
		{
			if(steps != null && steps.currentStep.type == TutorialStep.StepType.dialog)
			{
				// During dialog steps, Escape acts as a click on the overlay.
				scene.overlayButton.onClick.Invoke();
			}
		}

		protected virtual void OnDialogStepChange()
		{
			// Example: the second message of step "intro" runs Step_intro_1 if that method exists.
			RunMethod("Step_"+currentStep.id+"_"+dialog.messageIndex, false);
		}

		protected virtual void OnDialogStep()
		{
			// Removed first so each hide advances exactly one step.
			dialog.OnHide.RemoveListener(OnDialogStep);

			steps.Next();
		}
		
	}
}
