/*
 * On Start, replaces the tk2dTextMesh text with its localized version when the trimmed text is a
 * localizer identifier, optionally rewrapping it with explicit line breaks. Text that is not an
 * identifier is left untouched.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/GUI/Widgets/LocalizedLabel")]
[RequireComponent(typeof(tk2dTextMesh))]
public class LocalizedLabel : MonoBehaviour {
	
	public bool isWordWrappingWithExplicitLinebreaks;
	public int wordWrappingLineWidth;
	private char[] wordWrappingSplitChars;

	void Awake() {
		wordWrappingSplitChars = null;
		
		if (GetComponent<tk2dTextMesh>() == null) {
			Debug.LogError("Could not find text mesh for label");
		}
	}
	
	void Start () {
		tk2dTextMesh label = GetComponent<tk2dTextMesh>();
		if (label != null) {
			string finalText = label.text.TrimEnd();
			if (Localizer.IsIdentifier(finalText)) {
				string replacedText = Localizer.Text(finalText);
				if (isWordWrappingWithExplicitLinebreaks) {
					replacedText = GetFormattedText(replacedText);
				}
				
				label.text = replacedText;
				label.Commit();
			}
		}
	}
	
	
	/// <summary>
	/// Wraps at wordWrappingLineWidth; the split characters are passed as null.
	/// </summary>
	internal string GetFormattedText(string localizedText) {
		return TextMeshUtility.GetWordWrappedTextExplicitLinebreaks(localizedText, wordWrappingLineWidth, wordWrappingSplitChars);
	}	
}
