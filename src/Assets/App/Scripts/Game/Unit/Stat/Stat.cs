/*
 * A float stat whose value is recomputed from a base value and an ordered list of modifiers, plus
 * reflection helpers that gather Stat fields from a component and list helpers that shape a stat
 * list against a StatType order. Only type and value are serialized; after deserialization the
 * stored value becomes the new base. AddModifier and RemoveModifier recompute at once, so value
 * stays current as long as modifiers change only through them.
 */
using System;
using System.Collections.Generic;
using LorvaTor;
using System.Reflection;
using UnityEngine;

namespace App
{
	// Values that are bound to a StatType and are able to be updated 
	[Serializable]
	public class Stat : ISerializationCallbackReceiver
	{
		public static Type STAT_TYPE = typeof(Stat);

		[NonSerialized]
		public string name;

        [SerializeField]
        public StatType type;

		[SerializeField]
		public float value = 0;

		[NonSerialized]
		public float baseValue = 0;

		[NonSerialized]
		public List<StatModifier> modifiers = new List<StatModifier>();


		public Stat (float startValue = 1, StatType type = null)
		{
			baseValue = value = startValue;
            this.type = type;

            UpdateValue();
		}

		public void OnBeforeSerialize()
		{
		}

		
		public void OnAfterDeserialize()
		{
			baseValue = value;

			UpdateValue();
		}


		public void AddModifier (StatModifier modifier)
		{
			// Base target modifier needs to be applied before others
			if (modifier.target == StatModifierTarget.Base)
			{
				modifiers.Insert(0,modifier);
			}
			else
			{
				modifiers.Add(modifier);
			}

			UpdateValue();
		}

		public void RemoveModifier (StatModifier modifier)
		{
			modifiers.Remove(modifier);
			
			UpdateValue();
		}

		/// <summary>
		/// Base modifiers add to a running base, with percents taken from the unmodified baseValue;
		/// Modified modifiers then sum, with percents taken from the running base. Example: base
		/// 10, Base +50% and Modified +10% give 10+5=15, then 15*0.1=1.5, so value 16.5. Base
		/// modifiers sit at the front, so the running base is complete before any Modified one
		/// reads it.
		/// </summary>
		public void UpdateValue()
		{
			if (modifiers == null)
			{
				return;
			}

			float baseValue  = this.baseValue;
			float modifiedModifyValue = 0;

			foreach (StatModifier modifier in modifiers)
			{
				// Percent
				bool percent = modifier.mode == StatModifierMode.Percent;

				switch (modifier.target)
				{
					case StatModifierTarget.Base:
					{
						baseValue += percent ? this.baseValue * modifier.value : modifier.value;
					}
					break;
					case StatModifierTarget.Modified:
					{
						modifiedModifyValue += percent ? baseValue * modifier.value : modifier.value;
					}
					break;
				}
			}

			value = baseValue + modifiedModifyValue;
		}

        /// <summary>
        /// Reads public fields whose declared type is exactly Stat from every MonoBehaviour on
        /// target, in component and field order, and stamps each stat's name with its field name;
        /// with withType true, untyped stats are left out.
        /// </summary>
        public static List<Stat> GetStats(Component target, bool withType = false)
        {
            List<Stat> list = new List<Stat>();

            foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
            {
                FieldInfo[] fields = component.GetType().GetFields();
								foreach ( FieldInfo field in fields )
                {
                    if ( field.FieldType.Equals(STAT_TYPE) )
                    {
                        Stat stat = field.GetValue( component ) as Stat;
                        if (!withType || stat.type != null)
												{
							stat.name = field.Name;
						  list.Add(stat);
                		}
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Returns the first Stat field whose type matches by reference, or null; a null type
        /// argument matches the first untyped stat.
        /// </summary>
        public static Stat GetStat(Component target, StatType type)
        {
						foreach ( MonoBehaviour component in target.GetComponents<MonoBehaviour>() )
            {
                FieldInfo[] fields = component.GetType().GetFields();
								foreach( FieldInfo field in fields )
                {
                    if( field.FieldType.Equals(STAT_TYPE) )
                    {
                        Stat stat = field.GetValue( component ) as Stat;
                        if (stat.type == type)
                        {
                            return stat;
                        }
                    }
                }
            }

            return null;
        }

		// Class that provides static methods to manipulate a collection of stats
		public class ListManipulation
		{
			/// <summary>
			/// Order matters: zero removal runs on the ordered list, repeated null separators
			/// collapse in ClearListFromDoubles, and the trim strips only leading and trailing
			/// ones.
			/// </summary>
			public static List<Stat> CleanList (List<Stat> list, List<StatType> order)
			{
				list = OrderListByType(list, order);
				ClearListFromZeros(list);
				ClearListFromDoubles(list);
				TrimListFromNulls(list);
				return list;
			}

			/// <summary>
			/// Each type adds the first matching stat and a missing type adds nothing; a null type
			/// adds a null separator when insertNulls is true, otherwise it matches a stat with no
			/// type.
			/// </summary>
			public static List<Stat> OrderListByType(List<Stat> list, List<StatType> order, bool insertNulls = true)
			{
				List<Stat> resultList = new List<Stat>();
				foreach (StatType type in order)
				{
					// Insert null if specified
					if (type == null && insertNulls)
					{
						resultList.Add(null);
					}
					else
					{
						for (int i = 0; i < list.Count; i++)
						{	
							if (list[i].type == type)
							{
								resultList.Add(list[i]);
								break;
							}
						}
					}
				}
				return resultList;
			}

			/// <summary>
			/// Removes only adjacent repeats: the same reference, including two nulls, or two stats
			/// of one type; i steps back so the shifted item is checked.
			/// </summary>
			public static List<Stat> ClearListFromDoubles(List<Stat> list)
			{
				Stat previous = null;

				// Clear Doubles
				for (int i = 0; i < list.Count; i++)
				{
					Stat stat = list[i];
					// If equals previous, remove 
					if (i > 0 && (stat == previous || (stat != null && previous != null && stat.type == previous.type)))
					{
						list.RemoveAt(i);
						i--;
						continue;
					}

					previous = stat;
				}

				return list;
			}

			public static List<Stat> TrimListFromNulls (List<Stat> list)
			{
				// Trim Front
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i] == null)
					{
						list.RemoveAt(i);
						i--;
					}
					else
					{
						break;
					}
				}
				// Trim End
				for (int i = list.Count-1; i >= 0; i--)
				{
					if (list[i] == null)
					{
						list.RemoveAt(i);
					}
					else
					{
						break;
					}
				}
				return list;
			}

			public static List<Stat> ClearListFromZeros (List<Stat> list)
			{
				// Clear 0
				for (int i = 0; i < list.Count; i++)
				{
					// Values of zero or below are dropped; null separators are kept.
					if (list[i] != null && list[i].value <= 0)
					{
						list.RemoveAt(i);
						i--;
					}
				}
				return list;
			}
		}

	}
}
