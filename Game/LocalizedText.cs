using UnityEngine;

using TordeRel;

/// <summary>
/// Provides text from the <see cref="Localizer"/> singleton.
/// The text to show is determined by the key.
/// </summary>
public class LocalizedText : UIText<Localizer> {
    public bool upperCase;

    [SerializeField]
    private string key;

    /// <summary>
    /// The localizer argument is unused; the static Localizer.Text lookup is used instead.
    /// </summary>
    protected override string GetText(Localizer localizer) {
        return GetLocalizedText();
    }


    string GetLocalizedText() {
        string key = GetKey();
        // A null or empty key shows empty text instead of querying the localizer.
        if (string.IsNullOrEmpty(key)) {
            return "";
        }
        
        // Escape sequences in the localized string are resolved before post-processing, so
        // uppercasing sees the final characters.
        string localizedText = Localizer.Text(key).Unescape();
        localizedText = PostProcess(localizedText);
        return localizedText;
    }

    /// <summary>
    /// Returns the localization key to request from <see cref="Localizer"/>.
    /// If returns null or empty string, an empty text will be shown.
    /// </summary>
    public virtual string GetKey() {
        return key;
    }

    /// <summary>
    /// Transformation of the localized text before display.
    /// </summary>
	protected virtual string PostProcess(string localizedText) {
		// ToUpper uses the current culture's casing rules.
		return upperCase ? localizedText.ToUpper() : localizedText;
	}


    /// <summary>
    /// Changing the key refreshes the displayed text immediately.
    /// </summary>
    public void SetNewKey(string key) {
        this.key = key;
        UpdateText();
    }
}
