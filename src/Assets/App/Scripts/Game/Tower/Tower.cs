using LorvaTor;

namespace App
{
	// Behaviour of a tower built on a TowerFoundation
	public class Tower : Unit<TowerType>
	{
		[ReadOnly]
		public int level;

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
