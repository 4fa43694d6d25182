/*
 * Lists the rules, six in all, a target manager can pick its target by.
 */
namespace App
{
	public enum TargetManagerMode
	{
		DistanceToEnd,
		MaximumSpeed,
		MinimumSpeed,
		MinimumHealth,
		MaximumHealth,
		MaximumHealthNoSwitch
	}
}
