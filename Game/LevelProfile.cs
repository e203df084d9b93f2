/// <summary>
/// The player's progress in one level, kept in the player preferences.
/// </summary>
public class LevelProfile
{
	/// <summary>
	/// Above 0 once free building was bought for the level with in-game credits.
	/// </summary>
	public readonly ProfileInt freeBuildModeUnlocked;

	/// <summary>
	/// The heaviest vehicle the level was passed with, as a VehicleId: with the level's own
	/// materials and budget, and at all.
	/// </summary>
	public readonly ProfileInt passedVehicle;
	public readonly ProfileInt passedVehicleUnclean;

	private readonly string key;

	/// <summary>
	/// The level's juggernaut and crazy-level hints were shown, and its tutorial was gone through.
	/// </summary>
	public bool hasPassedJuggernautTutorial { get { return Flag(nameof(hasPassedJuggernautTutorial)).value; } set { Flag(nameof(hasPassedJuggernautTutorial)).value = value; } }
	public bool hasPassedCrazyLevelTutorial { get { return Flag(nameof(hasPassedCrazyLevelTutorial)).value; } set { Flag(nameof(hasPassedCrazyLevelTutorial)).value = value; } }
	public bool hasPassedTutorial { get { return Flag(nameof(hasPassedTutorial)).value; } set { Flag(nameof(hasPassedTutorial)).value = value; } }

	public LevelProfile(int region, int level)
	{
		key = LevelLoader.GetLevelSceneName(region, level);
		freeBuildModeUnlocked = new ProfileInt(key + ".freeBuildModeUnlocked");
		passedVehicle = new ProfileInt(key + ".passedVehicle");
		passedVehicleUnclean = new ProfileInt(key + ".passedVehicleUnclean");
	}

	/// <summary>
	/// The best score of a clean pass with the vehicle; 0 when there is none.
	/// </summary>
	public ProfileInt BestScore(VehicleId vehicle)
	{
		return new ProfileInt(key + ".bestScore." + vehicle);
	}

	/// <summary>
	/// How many of the level's hints for the vehicle were unlocked.
	/// </summary>
	public ProfileInt UnlockedHintCount(TordeRel.HintType hintType)
	{
		return new ProfileInt(key + ".unlockedHints." + hintType);
	}

	private TordeRel.PlayerPreferences.Bool Flag(string name)
	{
		return new TordeRel.PlayerPreferences.Bool(key + "." + name, false);
	}

	public bool IsPassedWith(VehicleId vehicle, bool includeUnclean)
	{
		int clean = 0, unclean = 0;
		passedVehicle.Get(ref clean);
		passedVehicleUnclean.Get(ref unclean);
		return clean >= (int)vehicle || (includeUnclean && unclean >= (int)vehicle);
	}

	public bool IsClearedWithTrucks()
	{
		return IsPassedWith(VehicleId.Truck, false);
	}
}
