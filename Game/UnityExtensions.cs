using UnityEngine;

/// <summary>
/// Helpers for the scene hierarchy and the platform.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// The first descendant of root with that name, depth first; null when there is none.
	/// </summary>
	public static GameObject FindChildWithName(GameObject root, string name)
	{
		foreach (Transform child in root.transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindChildWithName(child.gameObject, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Desktop players and editors are pointed at with a mouse.
	/// </summary>
	public static bool IsPlatformWithMouse()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxPlayer:
			case RuntimePlatform.LinuxEditor:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Phones are pointed at with touches.
	/// </summary>
	public static bool IsPlatformWithTouchPad()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.WP8Player:
				return true;
			default:
				return false;
		}
	}
}
