using UnityEngine;

namespace TordeRel.PlayerPreferences
{
    /// <summary>
    /// An int kept in PlayerPrefs. Read on every access, never in the constructor.
    /// </summary>
    public class Int
    {
        private readonly string key;
        private readonly int defaultValue;

        public Int(string key, int defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public int value
        {
            get { return PlayerPrefs.GetInt(key, defaultValue); }
            set { PlayerPrefs.SetInt(key, value); }
        }
    }
}
