/*
 * Serializable integer range. IsInRange includes Max, but GetRandom calls Unity's integer
 * Random.Range, which never returns Max.
 */
using System;

namespace Common
{
    [Serializable]
    public struct RangeInt
    {
        public int Min;
        public int Max;

        public RangeInt(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public bool IsInRange(int value) => Min <= value && value <= Max;
        public int GetRandom() => UnityEngine.Random.Range(Min, Max);
    }
}
