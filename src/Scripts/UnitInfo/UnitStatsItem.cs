/*
 * A StatsBoxItem for unit stats whose Start does nothing.
 */
using UI;

namespace App
{
	public class UnitStatsItem : StatsBoxItem
	{
		void Start()
		{
		}
	}
}
