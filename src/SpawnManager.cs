/*
 * Singleton that scatters pooled interactable objects or monsters around randomly chosen child
 * transforms. Spawn picks up to count distinct points with a partial Fisher–Yates shuffle. It
 * offsets each point inside a circle on the XZ plane, takes an object from the matching queue and
 * records it. Empty pools refill five copies at a time under this transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public static SpawnManager Instance { get; private set; }
    [Header("Circle Range")]
    [SerializeField] private float _radius = 2f;
    [SerializeField] private InteractableObject _interactableObject;
    [SerializeField] private GameObject _monster;
    private Transform[] _spawnPoints;
    private Queue<InteractableObject> _objectPool = new Queue<InteractableObject>();
    private Queue<GameObject> _monsterPool = new Queue<GameObject>();
    private List<GameObject> _enableObjects = new List<GameObject>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        // Includes this object's own transform and is captured once here, so pooled copies created
        // later as children never become spawn points.
        _spawnPoints = GetComponentsInChildren<Transform>();
    }
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void MakeObject(int count)
    {
        for (int i = 0; i < count; i++)
        {
            InteractableObject obj = Instantiate(_interactableObject, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = _interactableObject.transform.localScale;
            // Copies stay inactive in the queue until GetObject hands them out.
            obj.gameObject.SetActive(false);
            _objectPool.Enqueue(obj);
        }
        // The scene template joins the pool until it is placed, so the first refill of 5 yields 6
        // objects.
        if (!_enableObjects.Contains(_interactableObject.gameObject))
        {
            _objectPool.Enqueue(_interactableObject);
            _interactableObject.gameObject.SetActive(false);
        }
    }

    private void MakeMonsterObject(int count)
    {
        if (_monster == null) return;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(_monster, transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = _monster.transform.localScale;
            obj.SetActive(false);
            _monsterPool.Enqueue(obj);
        }
        // The referenced monster object also joins its pool unless already placed, matching the
        // interactable rule above.
        if (!_enableObjects.Contains(_monster))
        {
            _monsterPool.Enqueue(_monster);
            _monster.SetActive(false);
        }
    }
    private InteractableObject GetObject()
    {
        if (_objectPool.Count == 0)
        {
            MakeObject(5);
        }
        InteractableObject obj = _objectPool.Dequeue();
        obj.gameObject.SetActive(true);
        // Re-randomizes the object every time it leaves the pool, so reused objects are rolled
        // again.
        obj.RandomSetting();
        return obj;
    }
    private GameObject GetMonsterObject()
    {
        if (_monsterPool.Count == 0)
        {
            MakeMonsterObject(5);
        }
        GameObject obj = _monsterPool.Dequeue();
        obj.SetActive(true);
        return obj;
    }

    private void ReturnObject(InteractableObject obj)
    {
        obj.gameObject.SetActive(false);
        _objectPool.Enqueue(obj);
    }
    private void ReturnMonsterObject(GameObject obj)
    {
        obj.SetActive(false);
        _monsterPool.Enqueue(obj);
    }
    
    public void Spawn(int count, bool monster)
    {
        if (_spawnPoints == null || _spawnPoints.Length == 0 || count <= 0) return;

        // At most one object per spawn point: count 8 with 5 points spawns 5.
        int n = Mathf.Min(count, _spawnPoints.Length);

        // Fisher–Yates: 앞쪽 n개만 셔플해서 중복 방지
        int total = _spawnPoints.Length;
        int[] idxs = new int[total];
        for (int i = 0; i < total; i++)
        {
            idxs[i] = i; 
        }
        
        for (int i = 0; i < n; i++)
        {
            // Picks from the unused tail i..total-1, since the integer Range excludes its upper
            // bound. After the swap, idxs[0..i] are all distinct points.
            int j = Random.Range(i, total);
            (idxs[i], idxs[j]) = (idxs[j], idxs[i]);
            Transform t = _spawnPoints[idxs[i]];
            Vector2 offset = RandomInsideCircleXZ(_radius);
            Vector3 pos = t.position;
            pos.x += offset.x;
            pos.z += offset.y;
            // Height is fixed at 1 in world space, replacing the spawn point's own y.
            pos.y = 1f;
            GameObject obj;
            if(monster)
            {
                obj = GetMonsterObject();
            }
            else
            {
                obj = GetObject().gameObject;
            }
            obj.transform.position = pos;
            // Each placed object is recorded here, and MakeObject and MakeMonsterObject check this
            // list before re-pooling their templates.
            _enableObjects.Add(obj);
        }
    }

    private static Vector2 RandomInsideCircleXZ(float r)
    {
        float theta = Random.Range(0f, Mathf.PI * 2f);
        // The square root of a uniform value spreads points evenly over the disc's area instead of
        // clustering them at the centre. A draw of 0.25 with r 2 gives radius 1.
        float radius = Mathf.Sqrt(Random.Range(0f, 1f)) * r;
        float x = Mathf.Cos(theta) * radius;
        float z = Mathf.Sin(theta) * radius;
        return new Vector2(x, z);
    }
    
    public void Spawn()
    {
        // The integer Range excludes 7, so 3 to 6 interactable objects spawn.
        int count = Random.Range(3,7);
        Spawn(count, false);
    }
}
