// Stand-ins for Unity UI (Image, Slider, Button), UnityEvent, CollectionPool and TextMeshPro's text and dropdown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction _calls;
        public void AddListener(UnityAction call) => _calls += call;
        public void Invoke() => _calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float maxValue = 1f;
        [SerializeField] private float _value;

        public float value
        {
            get => _value;
            // Clamps with a fixed minimum of 0 and raises no event, unlike Unity, whose slider has
            // a settable minValue and an onValueChanged event.
            set => _value = Mathf.Clamp(value, 0f, maxValue);
        }
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Pool
{
    public static class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        static readonly Stack<TCollection> free = new Stack<TCollection>();

        public static PooledObject<TCollection> Get(out TCollection value)
        {
            value = free.Count > 0 ? free.Pop() : new TCollection();
            return new PooledObject<TCollection>(value, Release);
        }

        static void Release(TCollection collection)
        {
            collection.Clear();
            free.Push(collection);
        }
    }

    public readonly struct PooledObject<T> : IDisposable
    {
        readonly T _value;
        readonly Action<T> _release;

        internal PooledObject(T value, Action<T> release)
        {
            _value = value;
            _release = release;
        }

        public void Dispose() => _release(_value);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }

    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public int value;
    }
}
