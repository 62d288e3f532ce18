/*
 * Moves the player over the ground by the two input axes at _speed units a second and, when Space
 * is pressed, interacts with the sensor's current target.
 */
using UnityEngine;

namespace Game
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private float _speed = 5f;
        [SerializeField] private InteractSensor _sensor;

        private void Update()
        {
            var direction = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
            transform.position += direction * (_speed * Time.deltaTime);

            if (Input.GetKeyDown(KeyCode.Space))
            {
                _sensor.Current?.Interact(gameObject);
            }
        }
    }
}
