/*
 * RandomSetting draws the item id and the health. Each Interact lowers health by one on a slider
 * borrowed from the HUD. The last hit returns the slider and deactivates the object, which makes
 * InteractSensor drop it.
 */
using System.Collections.Generic;
using Common;
using Data;
using Data.DataScripts;
using Game;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A field object that gives its item once every hit of its health is taken.
/// </summary>
public class InteractableObject : MonoBehaviour, IInteractable
{
    [field: SerializeField] public Transform Pivot { get; private set; }

    [SerializeField] private List<string> _itemIds = new List<string>();
    [SerializeField] private RangeInt _hpRange;

    private ItemData _item;
    private int _hp;
    private Slider _hpSlider;

    /// <summary>
    /// Must run before the first hit; otherwise Interact starts from zero health.
    /// </summary>
    public void RandomSetting()
    {
        _item = GameDataContainer<string, ItemData>.Get(_itemIds.PickRandom());
        _hp = _hpRange.GetRandom();
    }

    public void Interact(GameObject interactor)
    {
        var uiGame = GameManager.Instance.UIGame;
        if (_hpSlider == null)
        {
            _hpSlider = uiGame.GetInteractHp();
            _hpSlider.maxValue = _hp;
            // The slider is placed only once, when it is borrowed, so it does not follow the
            // object.
            _hpSlider.transform.position = Camera.main.WorldToScreenPoint(Pivot.position);
        }

        // With _hp at 3, the hits leave 2, 1 and 0, and the third hit gives the item.
        _hp--;
        _hpSlider.value = _hp;
        if (_hp > 0)
        {
            return;
        }

        GameManager.Instance.AddItem(_item);
        uiGame.ReturnInteractHp(_hpSlider);
        _hpSlider = null;
        gameObject.SetActive(false);
    }
}
