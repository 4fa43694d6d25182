using UnityEngine;
using UnityEngine.Events;

namespace App
{
	// An effect applied on an enemy (enemy, source)
	public class EnemyEvent : UnityEvent<Transform, Transform>
	{

	}
}
