/*
 * Dictionaries keyed by two or three values, built on Dictionary by packing the keys into
 * KeyValuePair structs. The three-key form nests one pair inside another, so its key is ((k1, k2),
 * k3). Its overloads build that nested key and call the two-key members.
 */
using System.Collections.Generic;

namespace Dallatix.Core.Utilities
{
    public class MultikeyDictionary<K1,K2,V>: Dictionary<KeyValuePair<K1,K2>,V>
    {
        public V this[K1 index1, K2 index2]
        {
            get
            {
                // A missing pair throws KeyNotFoundException, as the Dictionary indexer does, so
                // check ContainsKey first when absence is expected.
                return this[new KeyValuePair<K1, K2>(index1, index2)];
            }
            set { this[new KeyValuePair<K1, K2>(index1, index2)] = value; }
        }

        public bool Remove(K1 index1, K2 index2)
        {
            return Remove(new KeyValuePair<K1, K2>(index1, index2));
        }

        public void Add(K1 index1, K2 index2, V value)
        {
            Add(new KeyValuePair<K1, K2>(index1, index2), value);
        }
    }

    /// <summary>
    /// The key pair is the first key of the two-key base, so the base's indexer, Add and Remove do
    /// the second level of packing.
    /// </summary>
    public class MultikeyDictionary<K1, K2, K3, V> : MultikeyDictionary<KeyValuePair<K1, K2>, K3, V>
    {

        public V this[K1 index1, K2 index2, K3 index3]
        {
            get
            {
                return this[new KeyValuePair<K1, K2>(index1, index2),index3];
            }
            set { this[new KeyValuePair<K1, K2>(index1, index2), index3] = value; }
        }

        public bool Remove(K1 index1, K2 index2, K3 index3)
        {
            return Remove(new KeyValuePair<K1, K2>(index1, index2), index3);
        }

        public void Add(K1 index1, K2 index2, K3 index3, V value)
        {
            Add(new KeyValuePair<K1, K2>(index1, index2), index3, value);
        }

        public bool ContainsKeys(K1 pK1, K2 pK2, K3 pK3)
        {
            KeyValuePair<KeyValuePair<K1, K2>, K3> lMultiKey = new KeyValuePair<KeyValuePair<K1, K2>, K3>(new KeyValuePair<K1, K2>(pK1, pK2), pK3);
            return ContainsKey(lMultiKey);
        }
    }
}
