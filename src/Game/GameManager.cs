/*
 * A scene-wide singleton that holds the player's health, forwards item calls to UIGame and swaps
 * the home and field maps. Start fills health, shows it, then goes home: the player moves to the
 * home entry and a patient is spawned from a random id in _patientIds. Going to the field instead
 * activates the field and asks SpawnManager to spawn. Both map methods finish synchronously and
 * return a completed UniTask.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Data;
using Data.DataScripts;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Holds the player's health, passes inventory calls to the HUD and switches between the home and field maps.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }
        [field: SerializeField] public UIGame UIGame { get; private set; }
        [field: SerializeField] public Transform WorldUIRoot { get; private set; }

        [SerializeField] private int _maxHp = 10;
        [SerializeField] private Transform _player;
        [SerializeField] private GameObject _homeMap;
        [SerializeField] private Transform _homeEntryPoint;
        [SerializeField] private GameObject _fieldMap;
        [SerializeField] private Transform _fieldEntryPoint;
        [SerializeField] private Patient _patientPrefab;
        [SerializeField] private Transform _patientSpawnPoint;
        [SerializeField] private List<string> _patientIds = new List<string>();

        private int _hp;

        private void Awake()
        {
            // The last GameManager to wake wins; OnDestroy clears Instance only if it still points
            // here, so a newer instance is not wiped.
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private async void Start()
        {
            _hp = _maxHp;
            UIGame.SetHP(_hp, _maxHp);
            await ChangeToHomeMapAsync();
        }

        public void Damage(int damage)
        {
            _hp -= damage;
            UIGame.SetHP(_hp, _maxHp);
        }

        public bool AddItem(ItemData item) => UIGame.AddItem(item);
        public bool HasItem(ItemData item, out int count) => UIGame.HasItem(item, out count);
        public bool RemoveItem(ItemData item) => UIGame.RemoveItem(item);

        public UniTask ChangeToFieldMapAsync()
        {
            ChangeMap(_fieldMap, _homeMap, _fieldEntryPoint);
            // Spawn runs after the field is activated, so the objects under the field have already
            // had Awake and OnEnable.
            SpawnManager.Instance.Spawn();
            return UniTask.CompletedTask;
        }

        public UniTask ChangeToHomeMapAsync()
        {
            ChangeMap(_homeMap, _fieldMap, _homeEntryPoint);
            SpawnPatient();
            return UniTask.CompletedTask;
        }

        private void ChangeMap(GameObject to, GameObject from, Transform entryPoint)
        {
            from.SetActive(false);
            to.SetActive(true);
            _player.position = entryPoint.position;
        }

        private void SpawnPatient()
        {
            var patient = Instantiate(_patientPrefab, _patientSpawnPoint);
            // Each trip home adds another patient under the spawn point. Get returns null when the
            // id is absent or the table has not been filled.
            patient.Initialize(GameDataContainer<string, PatientData>.Get(_patientIds.PickRandom()));
        }
    }
}
