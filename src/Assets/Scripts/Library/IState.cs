namespace LorvaTor
{
	// A state run by a StateMachine
	public interface IState
	{
		StatePhase Phase { get; }

		void Enter();

		void Update();

		void Exit();
	}
}
