/*
 * Binary max-heap kept in a list, where index i has children at 2i+1 and 2i+2. Push sifts a new
 * item up and Pop sifts the moved last item down, so index 0 holds a greatest element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PriorityQueue<T> where T : IComparable<T> // 최대 우선순위 큐 (최대 힙)
{
    private List<T> _heap = new List<T>();

    public int Count => _heap.Count;

    public void Push(T data)
    {
        _heap.Add(data);
        int idx = _heap.Count - 1;
        while (idx > 0)
        {
            int parent = (idx - 1) / 2;
            // Equal values keep swapping upward; only a parent that is strictly greater stops the
            // climb.
            if (_heap[idx].CompareTo(_heap[parent]) < 0)
                break;
            // swap
            (_heap[idx], _heap[parent]) = (_heap[parent], _heap[idx]);
            idx = parent;
        }
    }

    public T Pop()
    {
        T root = _heap[0];
        int last = _heap.Count - 1;
        // The last item fills the root before it is removed, e.g. [9,5,7] returns 9 and becomes
        // [7,5]; with one item it is copied onto itself and the list ends empty.
        _heap[0] = _heap[last];
        _heap.RemoveAt(last);
        last--;

        int idx = 0;
        while (true)
        {
            int left = 2 * idx + 1;
            int right = 2 * idx + 2;
            int next = idx;

            if (left <= last && _heap[next].CompareTo(_heap[left]) < 0)
                next = left;
            if (right <= last && _heap[next].CompareTo(_heap[right]) < 0)
                next = right;

            if (next == idx)
                break;
            (_heap[idx], _heap[next]) = (_heap[next], _heap[idx]);
            idx = next;
        }

        return root;
    }

    public T Peek()
    {
        if (_heap.Count == 0)
            return default;
        return _heap[0];
    }

    /// <summary>
    /// Items are visited in heap array order, not in priority order.
    /// </summary>
    public void ForEach(System.Action<T> callback)
    {
        foreach (var item in _heap)
        {
            callback.Invoke(item);
        }
    }
}
