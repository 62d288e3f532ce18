/*
 * A serializable float interval; GetRandom draws a value between Min and Max.
 */
using System;

namespace Common
{
    [Serializable]
    public struct RangeFloat
    {
        public float Min;
        public float Max;

        public float GetRandom() => UnityEngine.Random.Range(Min, Max);
    }
}
