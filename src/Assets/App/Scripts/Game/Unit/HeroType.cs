namespace App
{
	// Represents a type of Hero
	public class HeroType : UnitType
	{
		public HeroAchievements achievements = new HeroAchievements();
	}
}
