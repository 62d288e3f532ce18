/*
 * Patient data keyed by a string id, holding its lines and a list of IllnessData entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data.DataScripts
{
    [Serializable]
    public class PatientData : GameData<string>
    {
        [field: SerializeField] public List<string> Lines { get; private set; }
        [field: SerializeField] public List<IllnessData> Illnesses { get; private set; }
    }
}
