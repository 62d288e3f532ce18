/*
 * Abstract serializable base for data records with an inspector-set Id.
 */
using System;
using UnityEngine;

namespace Data
{
    [Serializable]
    public abstract class GameData<T>
    {
        [field: DataIdOrigin]
        [field: SerializeField]
        public T Id { get; private set; }
    }
}
