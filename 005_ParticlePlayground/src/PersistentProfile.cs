/// <summary>
/// The player's persistent profile.
/// </summary>
public class PersistentProfile
{
	/// <summary>
	/// The worlds of the world map; Default, the first, is the world of the full game.
	/// </summary>
	public enum World
	{
		Default,
		Dlc1,
		Dlc2Trains,
	}
}
