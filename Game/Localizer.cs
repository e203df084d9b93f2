using System.Collections.Generic;
using TordeRel;
using UnityEngine;

/// <summary>
/// Gives the texts of the current language by their keys. Each language is a table of key and
/// text, one pair a line, separated by a tab.
/// </summary>
public class Localizer : SingletonMonoBehaviour<Localizer>
{
    public class LanguageImplementation
    {
        public readonly string languageID;

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public LanguageImplementation(string languageID)
        {
            this.languageID = languageID;
        }

        /// <summary>
        /// Lines without a tab, such as empty lines, are skipped; a later line with the same key
        /// replaces the earlier text.
        /// </summary>
        public void LoadTextsFromTabDelimitedTable(string table)
        {
            foreach (var line in table.Split('\n'))
            {
                var tab = line.IndexOf('\t');
                if (tab <= 0) continue;
                texts[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).TrimEnd('\r');
            }
        }

        public bool TryGetText(string key, out string text)
        {
            return texts.TryGetValue(key, out text);
        }
    }

    private const string IdentifierPrefix = "LC_";

    private readonly List<LanguageImplementation> languages = new List<LanguageImplementation>();

    private LanguageImplementation current;

    /// <summary>
    /// The language set last; until one is set, the system language when there is a table for
    /// it, else the first table.
    /// </summary>
    public string currentLanguage
    {
        get
        {
            var language = GetCurrent();
            return language == null ? null : language.languageID;
        }
    }

    /// <summary>
    /// A key without a text in the current language gives the key itself.
    /// </summary>
    public static string Text(string key)
    {
        var language = Instance.GetCurrent();
        string text;
        if (language != null && language.TryGetText(key, out text))
        {
            return text;
        }
        Debug.LogWarning("[Localizer] No text for " + key.Quoted() + " in " + Instance.currentLanguage.Quoted());
        return key;
    }

    public static bool IsIdentifier(string s)
    {
        return s != null && s.StartsWith(IdentifierPrefix) && s.Length > IdentifierPrefix.Length && s.IndexOf(' ') < 0;
    }

    /// <summary>
    /// False, and the language stays, when there is no table for languageID.
    /// </summary>
    public virtual bool SetLanguage(string languageID)
    {
        var language = GetLanguageImplementation(languageID);
        if (language == null)
        {
            Debug.LogWarning("[Localizer] Unknown language " + languageID.Quoted());
            return false;
        }
        current = language;
        return true;
    }

    public virtual LanguageImplementation GetLanguageImplementation(string languageID)
    {
        return languages.Find(l => l.languageID == languageID);
    }

    protected void AddLanguageImplementation(LanguageImplementation languageImplementation)
    {
        languages.RemoveAll(l => l.languageID == languageImplementation.languageID);
        languages.Add(languageImplementation);
    }

    private LanguageImplementation GetCurrent()
    {
        if (current == null)
        {
            current = GetLanguageImplementation(Application.systemLanguage.ToString());
        }
        if (current == null && languages.Count > 0)
        {
            current = languages[0];
        }
        return current;
    }
}
