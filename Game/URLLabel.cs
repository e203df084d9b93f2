using UnityEngine;

/// <summary>
/// A label that links to a web page.
/// </summary>
public class URLLabel : MonoBehaviour
{
	/// <summary>
	/// The maker's web page, as the application has it.
	/// </summary>
	public static string GetURL()
	{
		return ((BridgeConstructorApplication)TordeRelApplication.instance).webURL;
	}

	/// <summary>
	/// The shop page of the full version, as the application has it for this system.
	/// </summary>
	public static string GetShopURL_FullVersion()
	{
		return ((BridgeConstructorApplication)TordeRelApplication.instance).shopURLFullVersion_currentOS;
	}
}
