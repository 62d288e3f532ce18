/*
 * A screen-space icon that tracks a world transform. Initialize sets the sprite and target, caches
 * the main camera and plays the show animation. Each LateUpdate projects the target into screen
 * coordinates, and the icon destroys itself once the target is gone.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class RequiredItemUI : MonoBehaviour
    {
        [SerializeField] private Image _image;

        public DOTweenAnimation ShowAnimation;
        public DOTweenAnimation ShakeAnimation;

        private Camera _worldCamera;
        
        public Transform Target { get; set; }

        public async void Initialize(Sprite icon, Transform target)
        {
            _image.sprite = icon;
            Target = target;
            _worldCamera = Camera.main;

            await ShowAnimation.PlayAsync();
        }

        /// <summary>
        /// LateUpdate runs after movement, so the icon follows the target's final position for the
        /// frame.
        /// </summary>
        private void LateUpdate()
        {
            if (Target == null)
            {
                Destroy(gameObject);
                return;
            }

            var position = _worldCamera.WorldToScreenPoint(Target.position);
            transform.position = position;
        }

        public void Shake()
        {
            // Rebuilds the tween each call, so repeated shakes restart.
            ShakeAnimation.CreateTween(true, true);
            ShakeAnimation.PlayAsync().Forget();
        }
    }
}
