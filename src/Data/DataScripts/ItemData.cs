/*
 * Item data keyed by a string id, carrying the sprite for its icon.
 */
using System;
using UnityEngine;

namespace Data.DataScripts
{
    [Serializable]
    public class ItemData : GameData<string>
    {
        [field: SerializeField] public Sprite Icon { get; private set; }
    }
}
