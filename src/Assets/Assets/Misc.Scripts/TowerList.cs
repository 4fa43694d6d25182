/// <summary>
/// Closes the generic BaseUnitList over TowerType as a class of its own.
/// </summary>
public class TowerList : App.BaseUnitList<App.TowerType> {
}
