/*
 * Tracks item stacks across a serialized list of slot views: adding stacks onto the slot with the
 * same item id or takes the first empty slot, and removing decrements a stack.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICInventory : MonoBehaviour
{
    [SerializeField] private List<UICInventoryItem> _inventoryItems = new List<UICInventoryItem>();


    public bool HasItem(Data.DataScripts.ItemData item, out int count)
    {
        count = 0;
        var exists = _inventoryItems.FirstOrDefault(f => f.ItemId == item.Id);
        if (exists != null)
        {
            count = exists.ItemCount;
        }

        return exists != null && exists.ItemCount > 0;
    }

    public bool AddItem(Data.DataScripts.ItemData item)
    {
        var exists = _inventoryItems.FirstOrDefault(f => f.ItemId == item.Id);
        if (exists != null)
        {
            exists.SetItem(item.Id, item.Icon, exists.ItemCount + 1);
            return true;
        }

        // No stack exists yet, so the first slot with a zero count takes the item at count 1; with
        // no free slot the result is false.
        foreach (var invenItem in _inventoryItems)
        {
            if (invenItem.ItemCount == 0)
            {
                invenItem.SetItem(item.Id, item.Icon, invenItem.ItemCount + 1);
                return true;
            }
        }

        return false;
    }

    public bool RemoveItem(Data.DataScripts.ItemData item)
    {
        var exists = _inventoryItems.FirstOrDefault(f => f.ItemId == item.Id);
        if (exists != null && exists.ItemCount > 0)
        {
            // Dropping to 0 makes the slot call SetEmpty, which clears its id so later lookups no
            // longer find it.
            exists.SetItem(item.Id, item.Icon, exists.ItemCount - 1);
            return true;
        }

        return false;
    }
}
