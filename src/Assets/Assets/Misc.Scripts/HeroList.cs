/// <summary>
/// Closes the generic BaseUnitList over HeroType as a class of its own.
/// </summary>
public class HeroList : App.BaseUnitList<App.HeroType> {
}
