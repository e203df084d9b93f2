using UnityEngine;

namespace TordeRel.PlayerPreferences
{
    /// <summary>
    /// A float kept in PlayerPrefs. Read on every access, never in the constructor.
    /// </summary>
    public class Float
    {
        private readonly string key;
        private readonly float defaultValue;

        public Float(string key, float defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public float value
        {
            get { return PlayerPrefs.GetFloat(key, defaultValue); }
            set { PlayerPrefs.SetFloat(key, value); }
        }
    }
}
