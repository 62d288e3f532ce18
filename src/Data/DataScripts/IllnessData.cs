/*
 * Illness data keyed by a string id, holding its lines and the id of its required item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data.DataScripts
{
    [Serializable]
    public class IllnessData : GameData<string>
    {
        [field: SerializeField] public List<string> Lines { get; private set; }
        [field: SerializeField] public string RequiredItemId { get; private set; }
    }
}
