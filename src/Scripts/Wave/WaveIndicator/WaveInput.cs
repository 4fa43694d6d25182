using System.Collections.Generic;

namespace App
{
	/// <summary>
	/// Data for one wave on one lane, consumed by WaveIndicator.Init and WaveEnemies.Init.
	/// </summary>
	public class WaveInput
	{
		public Wave wave;
		public Lane lane;
		public List<EnemyType> enemyTypes = new List<EnemyType>(); // enemy types in the stack
		public Dictionary<EnemyType, int> enemyCounts = new Dictionary<EnemyType, int>(); // how many of each enemy in the stack
		public List<WaveSpawn> spawns = new List<WaveSpawn>(); // separate spawns to map to indicators with delays
	}
}
