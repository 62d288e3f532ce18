using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the interactable the player last came in range of and announces it with PLAYER_INTERACT, or null once
    /// it is left, destroyed or deactivated.
    /// </summary>
    public class InteractSensor : MonoBehaviour
    {
        private IInteractable _current;

        public IInteractable Current => IsAvailable(_current) ? _current : null;

        private void Update()
        {
            if (_current != null && !IsAvailable(_current))
            {
                SetCurrent(null);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.TryGetComponent(out IInteractable interactable))
            {
                SetCurrent(interactable);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.TryGetComponent(out IInteractable interactable) && interactable == _current)
            {
                SetCurrent(null);
            }
        }

        private void SetCurrent(IInteractable interactable)
        {
            _current = interactable;
            EventMessenger<IInteractable>.SendMessage(MsgID.PLAYER_INTERACT, interactable);
        }

        private static bool IsAvailable(IInteractable interactable) =>
            interactable is Component component && component && component.gameObject.activeInHierarchy;
    }
}
