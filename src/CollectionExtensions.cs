/*
 * Extension helpers for lists and dictionaries: picking a random element, shuffling in place, and
 * fetching a dictionary value while creating it on first access.
 */
using System.Collections.Generic;

public static class CollectionExtensions
    {
        public static T PickRandom<T>(this List<T> list, System.Random random = null)
        {
            if(list == null || list.Count == 0)
            {
                return default(T);
            }

            if(random == null)
            {
                random = new System.Random();
            }

            return list[random.Next(list.Count)];
        }

        public static void Shuffle<T>(this List<T> list, System.Random random = null)
        {
            if(random == null)
            {
                random = new System.Random();
            }

            // Fisher–Yates shuffle: i walks down from Count-1 to 1 and each slot swaps with a
            // random index j in 0..i, e.g. with 3 items i=2 draws j from 0-2, then i=1 draws j
            // from 0-1.
            int i = list.Count;
            while(i > 1)
            {
                i--;
                int j = random.Next(i + 1);
                T value = list[j];
                list[j] = list[i];
                list[i] = value;
            }
        }

        public static TValue GetOrAddValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            where TValue : new()
        {
            // On a miss a new TValue is stored and returned, so later calls with the same key get
            // that stored value.
            if(dictionary.TryGetValue(key, out TValue value) == false)
            {
                value = new TValue();
                dictionary.Add(key, value);
            }

            return value;
        }
    }
