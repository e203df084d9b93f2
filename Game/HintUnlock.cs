/// <summary>
/// A purchase of hints for a level: what it costs in in-game credits and the hint count it
/// unlocks.
/// </summary>
public class HintUnlock
{
	public int cost;

	public int newCount;

	public ProfileInt unlockedHintCount;

	/// <summary>
	/// The hint is for the truck; otherwise for the tanker.
	/// </summary>
	public bool unlockTruckHint;

	public int internalIndex;
}
