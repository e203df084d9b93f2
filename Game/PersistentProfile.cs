/// <summary>
/// The player's persistent profile.
/// </summary>
public class PersistentProfile
{
	/// <summary>
	/// The worlds of the world map; Default, the first, is the world of the full game. A world's
	/// first name is the name of its place on the world map.
	/// </summary>
	public enum World
	{
		Default,
		Dlc1,
		Dlc2Trains,
		Winterworld,
		Easterworld,
		Halloweenworld,

		Adventure = Default,
		ClimberWorld = Dlc1,
		Trains = Dlc2Trains,
		WinterWorld = Winterworld,
		EasterWorld = Easterworld,
		HalloweenWorld = Halloweenworld
	}
}
