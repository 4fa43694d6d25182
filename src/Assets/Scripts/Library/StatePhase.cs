namespace LorvaTor
{
	// Where a state is in its life: entering, running, leaving, done
	public enum StatePhase
	{
		Enter,
		Update,
		Exit,
		Complete
	}
}
