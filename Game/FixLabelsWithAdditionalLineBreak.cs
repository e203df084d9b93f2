/*
 * Keeps this tk2d text free of a trailing newline. Start strips it, and Update strips it again
 * whenever the text differs from the last value written.
 */
using UnityEngine;

public class FixLabelsWithAdditionalLineBreak : MonoBehaviour
{
	tk2dTextMesh _mesh;
	string lastText = "";

	void Start()
	{
		_mesh = GetComponent<tk2dTextMesh>();
		UpdateText();
	}

	void Update()
	{
		if(lastText != _mesh.text)
		{
			UpdateText();
		}
	}

	void UpdateText()
	{
		_mesh.text = FixText(_mesh.text);
		_mesh.Commit();
		lastText = _mesh.text;
	}

	/// <summary>
	/// Only one final '\n' is removed, so "A\n\n" becomes "A\n".
	/// </summary>
	public static string FixText(string text)
	{
		string fixedText = text;
		
		if(!string.IsNullOrEmpty(text) && text[text.Length-1] == '\n')
		{
			fixedText = text.Substring(0, text.Length-1);
		}

		return fixedText;
	}
}
