/*
 * Lists the two modes a stat modifier can use: Value and Percent.
 */
namespace App
{
	public enum StatModifierMode
	{
		Value,
		Percent
	}
}
