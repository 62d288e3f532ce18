/*
 * Places a text at a world target's screen point in each LateUpdate until the hide time set by
 * Initialize, then destroys the bubble.
 */
using TMPro;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A line shown above its target for a while; it goes with its target.
    /// </summary>
    public class ChatBubbleUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private float _showSeconds = 2f;

        private Transform _target;
        private Camera _worldCamera;
        private double _hideTime;

        public void Initialize(string text, Transform target)
        {
            _text.text = text;
            _target = target;
            _worldCamera = Camera.main;
            // Started at time 10 with _showSeconds at 2, the bubble goes at the first LateUpdate
            // at or after time 12.
            _hideTime = Time.timeAsDouble + _showSeconds;
        }

        private void LateUpdate()
        {
            // A destroyed target compares equal to null, so the bubble goes with it.
            if (_target == null || Time.timeAsDouble >= _hideTime)
            {
                Hide();
                return;
            }

            transform.position = _worldCamera.WorldToScreenPoint(_target.position);
        }

        public void Hide()
        {
            Destroy(gameObject);
        }
    }
}
