namespace App
{
	// Represents a type of Enemy
	public class EnemyType : UnitType
	{
		public EnemyAchievements achievements = new EnemyAchievements();
	}
}
