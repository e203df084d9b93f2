/*
 * Stores a dictionary as two parallel lists that Unity can serialize, with keys[i] paired with
 * values[i]. Every lookup is a linear scan using the key's Equals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TordeRel
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> where TKey : System.IEquatable<TKey>
    {
        [SerializeField]
        private List<TKey> keys = new List<TKey>();
        [SerializeField]
        private List<TValue> values = new List<TValue>();

        public void Add(TKey key, TValue value)
        {
            // Appends without checking for an existing key, so a duplicate sits after the first
            // copy, and lookups and sets always stop at the first.
            keys.Add(key);
            values.Add(value);
        }

        public bool ContainsKey(TKey key)
        {
            TValue dontcare;
            return TryGetValue(key, out dontcare);
        }

        bool TryGetValue(TKey key, out TValue value)
        {
            for (int i = 0; i < keys.Count; ++i)
            {
                if (keys[i].Equals(key))
                {
                    value = values[i];
                    return true;
                }
            }

            value = default;
            return false;
        }

        public TValue this[TKey key]
        {
            get
            {
                // A missing key is added with default(TValue), so reading an absent key grows both
                // lists and later makes ContainsKey true.
                if (!TryGetValue(key, out TValue value))
                {
                    value = default;
                    Add(key, value);
                }

                return value;
            }
            set
            {
                // Overwrites the first matching entry, or appends a new pair when none matches.
                for (int i = 0; i < keys.Count; ++i)
                {
                    if (keys[i].Equals(key))
                    {
                        values[i] = value;

                        return;
                    }
                }

                Add(key, value);
            }
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }
    }
}
