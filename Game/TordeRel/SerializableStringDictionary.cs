/*
 * Keeps string key/value pairs in one serializable list of StringKeyValuePair objects. Removal,
 * lookup and the indexer scan that list in order and act on the first pair whose key matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel
{
    [Serializable]
    public class StringKeyValuePair
    {
        public string key;
        public string value;

        public StringKeyValuePair()
        {

        }

        public StringKeyValuePair(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

    }

    [Serializable]
    public class SerializableStringDictionary
    {
        [SerializeField]
        private List<StringKeyValuePair> data = new List<StringKeyValuePair>();

        public void Add(string key, string value)
        {
            // Appends without checking for an existing key, so a duplicate stays hidden behind the
            // earlier pair.
            data.Add(new StringKeyValuePair(key, value));
        }

        public bool Remove(string key)
        {
            // Uses == for the match, which also handles null keys. Only the first matching pair is
            // removed, so a later duplicate becomes visible.
            int index = data.FindIndex(x => x.key == key);
            if (index >= 0)
            {
                data.RemoveAt(index);
                return true;
            }

            return false;
        }

        public bool ContainsKey(string key)
        {
            string dontcare;
            return TryGetString(key, out dontcare);
        }

        bool TryGetString(string key, out string value)
        {
            for (int i = 0; i < data.Count; ++i)
            {
                // Calling Equals on the stored key throws when that stored key is null.
                if (data[i].key.Equals(key))
                {
                    value = data[i].value;
                    return true;
                }
            }

            value = null;
            return false;
        }

        public string this[string key]
        {
            get
            {
                // A missing key is stored with a null value, so reading it once makes ContainsKey
                // return true afterwards.
                if (!TryGetString(key, out string value))
                {
                    value = null;
                    Add(key, value);
                }

                return value;
            }
            set
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    if (data[i].key.Equals(key))
                    {
                        // Changes the value on the stored pair object in place.
                        data[i].value = value;

                        return;
                    }
                }

                Add(key, value);
            }
        }
    }
}
