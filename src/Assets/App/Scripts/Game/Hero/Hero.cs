namespace App
{
	// Behaviour of a hero unit
	public class Hero : Unit<HeroType>
	{
	}
}
