using System;
using UnityEngine;

/// <summary>
/// A label that links to a web page.
/// </summary>
public class URLLabel : MonoBehaviour
{
	public static string GetShopURL_FullVersion()
	{
		throw new NotImplementedException("Store: the shop page of the full version is not known yet.");
	}
}
