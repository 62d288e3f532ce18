/*
 * A patient NPC draws a random illness from its data and shuffles its own lines together with that
 * illness's lines. Each frame it damages the game through GameManager at random intervals and
 * posts chat bubbles that cycle through those lines. When an InteractSensor enters its trigger, it
 * pauses the Npc and shows the required item's icon; when the sensor leaves, it resumes and
 * removes the icon. Interacting while holding that item consumes the item and starts a fade-out
 * that destroys the patient. Once _isGone is set, every handler returns early.
 */
using System.Collections.Generic;
using Common;
using Cysharp.Threading.Tasks;
using Data;
using Data.DataScripts;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class Patient : MonoBehaviour, IInteractable
    {
        [field: SerializeField] public Npc Npc { get; private set; }
        public PatientData Data { get; private set; }
        public IllnessData CurrentIllness { get; private set; }
        
        public List<string> Lines { get; } = new List<string>();
        [field: SerializeField] public Transform RequiredItemUIPivot { get; set; }
        [field: SerializeField] public Transform ChatBubbleUIPivot { get; set; }

        [SerializeField] private DOTweenAnimation _spawnAnimation;
        [SerializeField] private RangeFloat _chatInterval;
        [SerializeField] private RequiredItemUI _requiredItemUIPrefab;
        [SerializeField] private ChatBubbleUI _chatBubbleUIPrefab;
        [SerializeField] private RangeFloat _damageInterval;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [field: SerializeField] public Transform Pivot { get; private set; }
        
        private double _nextChatTime;
        private double _nextDamageTime;
        private int _lineIndex;
        private ChatBubbleUI _chatBubble;
        private RequiredItemUI _requiredItemUI;
        private bool _isGone;

        /// <summary>
        /// Called once after spawning. The first bubble is fixed 2 s later and the first damage
        /// follows a random interval. Being async void, callers never wait for the spawn animation.
        /// </summary>
        public async void Initialize(PatientData data)
        {
            Data = data;
            CurrentIllness = Data.Illnesses.PickRandom();
            
            Lines.AddRange(Data.Lines);
            Lines.AddRange(CurrentIllness.Lines);
            Lines.Shuffle();

            _nextChatTime = Time.timeAsDouble + 2.0;
            _nextDamageTime = Time.timeAsDouble + _damageInterval.GetRandom();
            await PlaySpawnAnimation();
        }

        private async UniTask PlaySpawnAnimation()
        {
            await _spawnAnimation.PlayAsync();
        }

        private void Update()
        {
            if (_isGone)
            {
                return;
            }
            
            // Damage is checked before the pause check, so it keeps ticking (1 per roll) even
            // while the player stands in range.
            if (Time.timeAsDouble > _nextDamageTime)
            {
                _nextDamageTime = Time.timeAsDouble + _damageInterval.GetRandom();
                GameManager.Instance.Damage(1);
            }
            
            // While paused, the chat deadline is pushed forward every frame, so after resuming a
            // bubble waits one full freshly rolled interval.
            if (Npc.IsPaused)
            {
                _nextChatTime = Time.timeAsDouble + _chatInterval.GetRandom();
            }
            
            if (Time.timeAsDouble > _nextChatTime)
            {
                _nextChatTime = Time.timeAsDouble + _chatInterval.GetRandom();
                _chatBubble = Instantiate(_chatBubbleUIPrefab, GameManager.Instance.WorldUIRoot);
                _chatBubble.Initialize(Lines[_lineIndex], ChatBubbleUIPivot);
                // Wraps around: with 4 lines the index runs 0, 1, 2, 3, 0.
                _lineIndex = (_lineIndex + 1) % Lines.Count;
            }
        }

        public void HideChatBubble()
        {
            if (_chatBubble == null)
            {
                return;
            }
            
            _chatBubble.Hide();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.HasComponent<InteractSensor>())
            {
                OnEnterPlayerInteractionRange();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.HasComponent<InteractSensor>())
            {
                OnExitPlayerInteractionRange();
            }
        }

        private void OnEnterPlayerInteractionRange()
        {
            if (_isGone)
            {
                return;
            }
            
            // Clears any chat bubble so it doesn't overlap the required-item icon shown next.
            HideChatBubble();
            Npc.IsPaused = true;
            _requiredItemUI = Instantiate(_requiredItemUIPrefab, GameManager.Instance.WorldUIRoot);
            var requiredItem = GameDataContainer<string, ItemData>.Get(CurrentIllness.RequiredItemId);
            _requiredItemUI.Initialize(requiredItem.Icon, RequiredItemUIPivot);
        }
        
        private async void OnExitPlayerInteractionRange()
        {
            if (_isGone)
            {
                return;
            }
            
            Npc.IsPaused = false;
            // Keeps the Npc still for one more second after the player leaves.
            Npc.IsMovableAt = Time.timeAsDouble + 1.0;
            // The field is cleared before the await, so a re-entry during the reverse animation
            // creates its own icon and this call destroys only the old one.
            var requiredItemUI = _requiredItemUI;
            _requiredItemUI = null;
            await requiredItemUI.ShowAnimation.PlayBackwardsAsync();
            Destroy(requiredItemUI.gameObject);
        }

        public void Interact(GameObject interactor)
        {
            if (_isGone)
            {
                return;
            }
            
            var requiredItem = GameDataContainer<string, ItemData>.Get(CurrentIllness.RequiredItemId);
            // Holding the required item cures the patient: the item is removed and the fade-out
            // begins.
            if (GameManager.Instance.HasItem(requiredItem, out var _))
            {
                GameManager.Instance.RemoveItem(requiredItem);
                
                FadeAway();
                return;
            }

            // Without the item, the icon shakes as feedback.
            _requiredItemUI.Shake();
        }

        private async void FadeAway()
        {
            if (_isGone)
            {
                return;
            }
            
            // Must run before _isGone is set, because OnExitPlayerInteractionRange returns early
            // once gone. It isn't awaited, so the icon retracts while the farewell plays.
            OnExitPlayerInteractionRange();
            _isGone = true;
            Npc.Stop();
            Npc.IsPaused = true;
            HideChatBubble();
            
            // Shows a fixed farewell line for 1.5 s, hides it, then waits another second before
            // fading.
            _chatBubble = Instantiate(_chatBubbleUIPrefab, GameManager.Instance.WorldUIRoot);
            _chatBubble.Initialize("고마워!!", ChatBubbleUIPivot);
            
            await UniTask.WaitForSeconds(1.5f);
            HideChatBubble();
            
            await UniTask.WaitForSeconds(1.0f);
            // Tweens the material's _FadeAmount from -0.1 to 0.5 over one second, and destroys the
            // patient only once the tween completes.
            var amount = -0.1f;
            await DOTween.To(() => amount, value =>
            {
                amount = value;
                _spriteRenderer.material.SetFloat("_FadeAmount", amount);
            }, 0.5f, 1.0f).GetAwaiter();
            
            Destroy(gameObject);
        }
    }
}
