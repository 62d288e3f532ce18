using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    /// <summary>
    /// Data assets looked up by id; Initialize fills the table shared by every container of this type.
    /// </summary>
    public abstract class GameDataContainer<TKey, TValue> : GameDataContainer where TValue : GameData<TKey>
    {
        private static readonly Dictionary<TKey, TValue> _table = new Dictionary<TKey, TValue>();

        [SerializeField] private List<TValue> _dataList = new List<TValue>();

        public override void Initialize()
        {
            foreach (var data in _dataList)
            {
                _table[data.Id] = data;
            }
        }

        public static TValue Get(TKey id) => _table.TryGetValue(id, out var data) ? data : null;
    }
}
