using System;
using UnityEngine;

namespace App
{
	// Helper Class that provides methods to manipulate Unit
	public class UnitHelper
	{
		/// Get the UnitType of a Unit found by its Type found on its instance ...
		public static UnitType GetUnitType(Transform unitInstance)
		{
			// Tower
			if (unitInstance.GetComponent<Tower>() != null)
			{
				// Checked in the order Tower, Hero, Enemy. The first component found wins, and
				// null means none was found.
				return unitInstance.GetComponent<Tower>().type;
			}
			// Hero 
			else if (unitInstance.GetComponent<Hero>() != null)
			{
				return unitInstance.GetComponent<Hero>().type;
			}
			// Enemy
			else if (unitInstance.GetComponent<Enemy>() != null)
			{
				return unitInstance.GetComponent<Enemy>().type;
			}

			// No UnitType Found on GameObject
			return null;
		}
	}
}
