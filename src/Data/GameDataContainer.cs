/*
 * Abstract ScriptableObject base; each subclass supplies its own Initialize.
 */
using UnityEngine;

namespace Data
{
    public abstract class GameDataContainer : ScriptableObject
    {
        public abstract void Initialize();
    }
}
