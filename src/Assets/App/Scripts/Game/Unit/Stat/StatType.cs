/*
 * Describes how a stat type is shown: Format builds a rich-text label from an optional localized
 * prefix and a unit suffix, and GetDisplayValue scales and rounds a raw value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace App
{
	// Describes a type of Stat(and its distribution) without its value
	public class StatType : ScriptableObject {
		[Header("Display")]

		public float multiplier = 1;
		[Tooltip("Put local: before the prefix if it is a locale term.")]
		public string prefix = string.Empty;
		public string id;
		public Sprite icon;
		public bool hasProgressBar = true;
		public string description;
		public StatFormatType formatType;
		public bool roundedValue = true;
		
	
		[Header("Distribution model")]
		public FlexibleSlider.Key[] distributionKeys = new FlexibleSlider.Key[2] { new FlexibleSlider.Key(0, 0), new FlexibleSlider.Key(400, 1) };

		public string Format (float value, float fontSize = 20)
		{
			string prefix = this.prefix;

			// Remove(0, 6) cuts the first six characters, the length of local:, before the rest is
			// localized.
			if (prefix.Contains("local:")) 
			{
				prefix = prefix.Remove(0, 6);
				prefix = Localization.Localize(prefix);
			}

			switch (formatType)
			{
				case StatFormatType.percent:
					// The unit is drawn five points smaller than fontSize, so size=15 for the
					// default 20.
					return prefix + value.ToString() + "<size=" + (fontSize - 5) + ">%</size>" ;
				case StatFormatType.seconds:
					return prefix + value.ToString() + "<size=" + (fontSize - 5) + ">s</size>";
				case StatFormatType.perSecond:
					return prefix + value.ToString() + "<size=" + (fontSize - 5) + ">"+Localization.Localize("Stats/stat_per_sec")+"</size>";
				case StatFormatType.noValue:
					return prefix ;
				default:
					return prefix + value.ToString();
			}
		}

		public float GetDisplayValue (float value)
		{
			value *= multiplier;
			
			if (roundedValue)
			{
				value = Mathf.Round(value);
			}

			// Rounds to two decimals: with multiplier 100 and roundedValue false, 0.123456 gives
			// 12.3456 and then 12.35.
			return Mathf.Round(value*100f) / 100f;
		}
	}
}
