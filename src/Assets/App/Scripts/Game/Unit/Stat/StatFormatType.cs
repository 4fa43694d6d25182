/*
 * Lists the formats a stat's value can be shown in.
 */
namespace App
{
	public enum StatFormatType
	{
		value,
		percent,
		seconds,
		perSecond,
		noValue
	}
}
