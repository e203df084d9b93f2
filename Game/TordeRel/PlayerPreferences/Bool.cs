using UnityEngine;

namespace TordeRel.PlayerPreferences
{
    /// <summary>
    /// A bool kept in PlayerPrefs as the int 0 or 1. Read on every access, never in the
    /// constructor, because callers create it in field initializers.
    /// </summary>
    public class Bool
    {
        private readonly string key;
        private readonly bool defaultValue;

        public Bool(string key, bool defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public bool value
        {
            get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
            set { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        }
    }
}
