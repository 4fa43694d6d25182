/*
 * A modifier's amount, whether it is a flat value or a fraction used as a percent, and whether it
 * applies to a stat's base or modified value.
 */
using System;
using UnityEngine;

namespace App
{
	// Represents a Modifier for a Stat
	[Serializable]
	public class StatModifier
	{
		[SerializeField]
		public float value = 0;

		[SerializeField]
		public StatModifierTarget target;

		[SerializeField]
		public StatModifierMode mode;


		public StatModifier (float value = 0, StatModifierMode mode = StatModifierMode.Value, StatModifierTarget target = StatModifierTarget.Modified)
		{
			this.value = value;
			this.mode = mode;
			this.target = target;
		}

	}
}
