/*
 * Parses key=value text into a string map once, at construction, and reads entries back as string,
 * int, bool or float. Each Get returns false and leaves its ref argument unchanged when the key is
 * absent or its text does not parse.
 */
using System;
using System.Collections.Generic;

public class CfgParser
{
	private Dictionary<string, string> _entries = new Dictionary<string, string>();

	public CfgParser(string cfgText)
	{
		_Parse(cfgText);
	}

	private void _Parse(string cfgText)
	{
		// CRLF and lone CR become LF first, so every line-ending style splits the same way; empty
		// lines stay and are dropped by the check below.
		string[] lines = cfgText.Replace("\r\n", "\n").Replace("\r", "\n").Split(new string[1]
		{
			"\n"
		}, StringSplitOptions.None);
		int i = 0;
		for (int lineCount = lines.Length; i < lineCount; i++)
		{
			string[] keyAndValue = lines[i].Split('=');
			// Only lines with exactly one '=' are kept, so a line without '=' or with a second '='
			// in its value is ignored.
			if (keyAndValue.GetLength(0) == 2)
			{
				string key = keyAndValue[0].TrimEnd().TrimStart();
				string value = keyAndValue[1].TrimEnd().TrimStart();
				// A value that starts with a quote loses its first and last character, e.g. "abc"
				// in quotes becomes abc.
				if (value.StartsWith("\"") && value.Length > 1)
				{
					value = value.Substring(1, value.Length - 2);
				}
				// A key given again takes the value of its later line.
				_entries[key] = value;
			}
		}
	}

	public bool Get(string id, ref string txt)
	{
		try
		{
			// A missing key throws KeyNotFoundException, which the catch turns into false.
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
			int parsed;
			if (!int.TryParse(_entries[id], out parsed))
			{
				return false;
			}
			value = parsed;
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
			int parsed;
			if (!int.TryParse(_entries[id], out parsed))
			{
				return false;
			}
			// Booleans are stored as integers: 0 is false and any other integer is true, while
			// text such as true does not parse.
			value = (parsed != 0);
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
			float parsed;
			// float.TryParse without a culture argument uses the current culture, so the decimal
			// separator follows the device settings.
			if (!float.TryParse(_entries[id], out parsed))
			{
				return false;
			}
			value = parsed;
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
