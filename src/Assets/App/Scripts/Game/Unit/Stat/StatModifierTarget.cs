/*
 * Lists the two targets a stat modifier can take: Base and Modified.
 */
namespace App
{
	public enum StatModifierTarget
	{
		Base,
		Modified
	}
}
