/*
 * Wanders around its start position. Each leg picks a random point within _radius, walks there at
 * _speed, then waits _waitSeconds. IsPaused and IsMovableAt, a Time.timeAsDouble value, hold it
 * still from outside.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Wanders between random points around where it started, waiting a moment at each.
    /// </summary>
    public class Npc : MonoBehaviour
    {
        [SerializeField] private float _speed = 1f;
        [SerializeField] private float _radius = 1f;
        [SerializeField] private float _waitSeconds = 1f;

        public bool IsPaused { get; set; }
        public double IsMovableAt { get; set; }

        private Vector3 _origin;
        private Vector3 _destination;
        private bool _hasDestination;
        private double _nextMoveTime;

        private void Start()
        {
            _origin = transform.position;
        }

        private void Update()
        {
            if (IsPaused || Time.timeAsDouble < IsMovableAt || Time.timeAsDouble < _nextMoveTime)
            {
                return;
            }

            if (!_hasDestination)
            {
                // Angle and distance are drawn independently, so the points fall in a disk of
                // _radius and gather near its center.
                var angle = Random.Range(0f, Mathf.PI * 2f);
                var distance = Random.Range(0f, _radius);
                _destination = _origin + new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
                _hasDestination = true;
            }

            transform.position = Vector3.MoveTowards(transform.position, _destination, _speed * Time.deltaTime);
            // MoveTowards lands exactly on the destination once it is within one step, so this
            // equality ends the leg; 0.8 units at speed 1 take 0.8 seconds.
            if (transform.position == _destination)
            {
                _hasDestination = false;
                _nextMoveTime = Time.timeAsDouble + _waitSeconds;
            }
        }

        public void Stop()
        {
            // Drops the current leg without adding a wait; the next Update that is free to move
            // picks a fresh point.
            _hasDestination = false;
        }
    }
}
