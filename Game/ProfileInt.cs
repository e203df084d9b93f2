using UnityEngine;

/// <summary>
/// An int of the player's profile, kept in the player preferences under its key.
/// </summary>
public class ProfileInt
{
	private readonly string key;

	public ProfileInt(string key)
	{
		this.key = key;
	}

	/// <summary>
	/// False, and value left as it is, when the int was never set.
	/// </summary>
	public bool Get(ref int value)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return false;
		}
		value = PlayerPrefs.GetInt(key);
		return true;
	}

	public void Set(int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
}
