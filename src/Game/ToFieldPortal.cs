/*
 * Entering this trigger with a PlayerController collider switches to the field map through
 * GameManager.
 */
namespace Game
{
    public class ToFieldPortal : UnityEngine.MonoBehaviour
    {
        private async void OnTriggerEnter(UnityEngine.Collider other)
        {
            if (!other.TryGetComponent(out PlayerController _))
            {
                return;
            }

            await GameManager.Instance.ChangeToFieldMapAsync();
        }
    }
}
