/*
 * A GameplayStatsBox type for the unit panel, adding no behaviour of its own.
 */
using UI;

namespace App
{
	public class UnitStats : GameplayStatsBox
	{
	}
}
