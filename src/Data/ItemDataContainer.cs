/*
 * Closes the generic container over ItemData, whose table InteractableObject reads through Get.
 */
using Data.DataScripts;

namespace Data
{
    public class ItemDataContainer : GameDataContainer<string, ItemData>
    {
    }
}
