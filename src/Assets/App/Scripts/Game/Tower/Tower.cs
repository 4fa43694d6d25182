/*
 * Each frame a fighting tower sets its search radius to its attack range, picks a target, turns
 * toward it and attacks it. Level upgrades apply the type's upgraders in order, one per level,
 * until they run out.
 */
using LorvaTor;
using UnityEngine;

namespace App
{
	// Behaviour of a tower built on a TowerFoundation
	public class Tower : Unit<TowerType>
	{
		public Ability attack;
		public TargetManager targetManager;
		public TargetFollower targetFollower;

		[ReadOnly]
		public int level;

		void Update()
		{
			// A preview tower does not fight
			if (!targetManager.enabled)
			{
				return;
			}

			targetManager.radius = attack.GetRange();
			Target target = targetManager.GetTarget();
			targetFollower.SetTarget(target);
			if (target != null)
			{
				attack.UseOnTarget(target);
			}
		}

		public bool CanUpgradeLevel()
		{
			return level < type.levelUpgraders.Length;
		}

		public void UpgradeLevel()
		{
			type.levelUpgraders[level].Upgrade(this);
			level++;
		}
	}
}
