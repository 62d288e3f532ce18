/*
 * A static message hub that keeps one listener table per T, with each MsgID mapped to one combined
 * delegate.
 */
using System;
using System.Collections.Generic;

public enum MsgAction
{
    ADD,
    REMOVE
}

public enum MsgID
{
    PLAYER_INTERACT
}

public static class EventMessenger<T>
{
    private static readonly Dictionary<MsgID, Action<T>> _listeners = new Dictionary<MsgID, Action<T>>();

    public static void RegisterListener(MsgAction action, MsgID id, Action<T> listener)
    {
        _listeners.TryGetValue(id, out var listeners);
        // Removing a listener that was never added changes nothing; removing the last one leaves a
        // null entry, which SendMessage skips.
        _listeners[id] = action == MsgAction.ADD ? listeners + listener : listeners - listener;
    }

    public static void SendMessage(MsgID id, T value)
    {
        if (_listeners.TryGetValue(id, out var listeners))
        {
            listeners?.Invoke(value);
        }
    }
}
