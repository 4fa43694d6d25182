/*
 * Change clears the current state before calling Exit and onExit, so those callbacks see no
 * current state. The new state gets onEnter before its own Enter.
 */
using System;

namespace LorvaTor
{
	// Runs one state at a time: the current one is left when another comes, and dropped once complete
	public class StateMachine<T> where T : class, IState
	{
		public Action<T> onEnter;
		public Action<T> onExit;

		T current;

		public T Current
		{
			get { return current; }
		}

		public void Change(T state)
		{
			if (current != null)
			{
				var previous = current;
				current = null;
				// Exit is called only if the state has not already reached its Exit or Complete
				// phase.
				if (previous.Phase == StatePhase.Enter || previous.Phase == StatePhase.Update)
				{
					previous.Exit();
				}
				if (onExit != null)
				{
					onExit(previous);
				}
			}
			current = state;
			if (current == null)
			{
				return;
			}
			if (onEnter != null)
			{
				onEnter(current);
			}
			current.Enter();
		}

		public void Update()
		{
			if (current == null)
			{
				return;
			}
			current.Update();
			// Current is checked again because the state's Update may have called Change. A state
			// that completes gets onExit but no Exit call.
			if (current != null && current.Phase == StatePhase.Complete)
			{
				var done = current;
				current = null;
				if (onExit != null)
				{
					onExit(done);
				}
			}
		}
	}
}
