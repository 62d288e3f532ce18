/*
 * In-game HUD: forwards inventory calls to the inventory view, sets the player HP bar, keeps a
 * pool of HP sliders for interactable objects, and moves a key prompt over whatever interactable
 * the player-interact message reports. The message listener is added in OnEnable and removed in
 * OnDisable, and Awake caches the main camera that the prompt placement needs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGame : MonoBehaviour
{
    [SerializeField] private UICInventory _uiInventory;
    [SerializeField] private UnityEngine.UI.Image _imgSpace;
    [SerializeField] private Slider _hpSlider;
    [SerializeField] private Slider _interactHpSlider;
    private Camera _mainCamera;
    private Queue<Slider> _interactHpSliderPool = new Queue<Slider>();

    private void Awake()
    {
        _imgSpace.gameObject.SetActive(false);
        _mainCamera = Camera.main;
        MakeInteractHpPool(20);
    }

    private void MakeInteractHpPool(int poolCount)
    {
        for (int i = 0; i < poolCount; i++)
        {
            // Clones share the template's parent, and the template itself is enqueued too, so a
            // count of 20 leaves 21 inactive sliders.
            var slider = Instantiate(_interactHpSlider, _interactHpSlider.transform.parent);
            slider.gameObject.SetActive(false);
            _interactHpSliderPool.Enqueue(slider);
        }

        _interactHpSliderPool.Enqueue(_interactHpSlider);
        _interactHpSlider.gameObject.SetActive(false);
    }

    private void OnUpdateInteractableText(IInteractable interactable)
    {
        // A null argument, or one that is not a MonoBehaviour, hides the prompt.
        if ((interactable as MonoBehaviour)?.gameObject != null)
        {
            _imgSpace.gameObject.SetActive(true);
            var screenPos = _mainCamera.WorldToScreenPoint(interactable.Pivot.position);
            // The prompt sits 50 pixels above the screen point of the interactable's pivot.
            _imgSpace.transform.position = new Vector3(screenPos.x, screenPos.y + 50,
                screenPos.z);
        }
        else
        {
            _imgSpace.gameObject.SetActive(false);
        }
    }

    public bool AddItem(Data.DataScripts.ItemData item)
    {
        return _uiInventory.AddItem(item);
    }

    public bool RemoveItem(Data.DataScripts.ItemData item)
    {
        return _uiInventory.RemoveItem(item);
    }

    public bool HasItem(Data.DataScripts.ItemData item, out int count)
    {
        return _uiInventory.HasItem(item, out count);
    }

    public void SetHP(float current, float max)
    {
        _hpSlider.maxValue = max;
        _hpSlider.value = current;
    }

    public Slider GetInteractHp()
    {
        if (_interactHpSliderPool.Count > 0)
        {
            var sliderItem = _interactHpSliderPool.Dequeue();
            sliderItem.gameObject.SetActive(true);
            return sliderItem;
        }

        // When the pool is empty a new clone is made; it joins the pool only once it is passed to
        // ReturnInteractHp.
        var slider = Instantiate(_interactHpSlider, _interactHpSlider.transform.parent);
        slider.gameObject.SetActive(true);
        return slider;
    }

    public void ReturnInteractHp(Slider slider)
    {
        // Every returned slider is hidden and queued for reuse, so the pool grows by each extra
        // clone that is handed back.
        slider.gameObject.SetActive(false);
        _interactHpSliderPool.Enqueue(slider);
    }

    private void OnEnable()
    {
        EventMessenger<IInteractable>.RegisterListener(MsgAction.ADD, MsgID.PLAYER_INTERACT,
            OnUpdateInteractableText);
    }

    private void OnDisable()
    {
        EventMessenger<IInteractable>.RegisterListener(MsgAction.REMOVE, MsgID.PLAYER_INTERACT,
            OnUpdateInteractableText);
    }
}
