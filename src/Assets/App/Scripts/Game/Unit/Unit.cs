using System;
using UnityEngine;

namespace App
{
	// Behaviour Template for Unit Type
	public class Unit<T> : MonoBehaviour where T : UnitType
	{
		/// <summary>
		/// Each subclass exposes its own UnitType subclass through this typed field.
		/// </summary>
		public T type;
	}
}
