/*
 * A UnityEvent carrying an int and a Transform.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	public class BonusEvent : UnityEvent<int, Transform>
	{

	}
}
