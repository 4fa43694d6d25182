using UnityEngine;

namespace App
{
	// Behaviour of an enemy unit
	public class Enemy : Unit<EnemyType>
	{
		public Animator animator;
	}
}
