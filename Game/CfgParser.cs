using System;
using System.Collections.Generic;

/// <summary>
/// Parses "key = value" lines into a dictionary. Lookups return false for a missing key or a value
/// that does not parse.
/// </summary>
public class CfgParser
{
	private Dictionary<string, string> _entries = new Dictionary<string, string>();

	public CfgParser(string cfgText)
	{
		_Parse(cfgText);
	}

	private void _Parse(string cfgText)
	{
		// CRLF and lone CR are normalised to LF first, so files from any platform split the same
		// way.
		string[] array = cfgText.Replace("\r\n", "\n").Replace("\r", "\n").Split(new string[1]
		{
			"\n"
		}, StringSplitOptions.None);
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			string[] array2 = array[i].Split('=');
			// Only lines with exactly one '=' are kept. Lines without '=' and values containing
			// '=' are dropped.
			if (array2.GetLength(0) == 2)
			{
				string key = array2[0].TrimEnd().TrimStart();
				string text = array2[1].TrimEnd().TrimStart();
				if (text.StartsWith("\"") && text.Length > 1)
				{
					// A leading quote strips the first and last characters. For example, "abc"
					// becomes abc.
					text = text.Substring(1, text.Length - 2);
				}
				// A key given again takes the value of its later line.
				_entries[key] = text;
			}
		}
	}

	public bool Get(string id, ref string txt)
	{
		try
		{
			// A missing key throws KeyNotFoundException, which is caught and reported as false.
			txt = _entries[id];
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public bool Get(string id, ref int value)
	{
		try
		{
			int value2;
			if (!int.TryParse(_entries[id], out value2))
			{
				return false;
			}
			// txt and value are changed only on success, so callers can pre-fill defaults.
			value = value2;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public bool Get(string id, ref bool value)
	{
		try
		{
			int value2;
			if (!int.TryParse(_entries[id], out value2))
			{
				return false;
			}
			// Any non-zero integer is true. "true" or "false" text does not parse and returns
			// false.
			value = (value2 != 0);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public bool Get(string id, ref float value)
	{
		try
		{
			float value2;
			// float.TryParse uses the current culture, so the decimal separator depends on the
			// device locale.
			if (!float.TryParse(_entries[id], out value2))
			{
				return false;
			}
			value = value2;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
