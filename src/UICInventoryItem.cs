/*
 * One inventory slot view showing an item icon and count text, with the slot's id and count
 * exposed as read-only state.
 */
using TMPro;
using UnityEngine;

public class UICInventoryItem : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image _itemIcon;
    [SerializeField] private TextMeshProUGUI _itemText;
    public string ItemId { get; private set; }
    public int ItemCount { get; private set; }

    private void Awake()
    {
        _itemIcon.gameObject.SetActive(false);
        _itemText.text = string.Empty;
        ItemCount = 0;
    }

    public void SetItem(string id, UnityEngine.Sprite icon, int count)
    {
        ItemId = id;
        _itemIcon.sprite = icon;
        _itemText.text = count.ToString();
        ItemCount = count;
        // The fields are written before this check, so a zero or negative count is then
        // overwritten by SetEmpty, which clears id, icon and text.
        if (count <= 0)
        {
            SetEmpty();
            return;
        }

        _itemIcon.gameObject.SetActive(true);
        _itemText.gameObject.SetActive(true);
    }

    public void SetEmpty()
    {
        ItemId = string.Empty;
        _itemIcon.sprite = null;
        _itemText.text = string.Empty;
        ItemCount = 0;
        _itemIcon.gameObject.SetActive(false);
    }
}
