/*
 * Keeps a static dictionary of listener lists, one per event type. A list is created on the first
 * add and stays even when emptied. SendEvent calls listeners in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Broadcasts CustomEventType events. A listener takes no arguments, or all the arguments sent.
/// </summary>
public static class EventManager
{
    public delegate void EventListener(params object[] args);

    /// <summary>
    /// Held as Delegate so that parameterless and argument-taking listeners can share one list.
    /// </summary>
    static readonly Dictionary<CustomEventType, List<Delegate>> listeners = new Dictionary<CustomEventType, List<Delegate>>();

    public static void AddEventListener(CustomEventType type, Action listener)
    {
        Add(type, listener);
    }

    public static void AddEventListener(CustomEventType type, EventListener listener)
    {
        Add(type, listener);
    }

    public static void RemoveEventListener(CustomEventType type, Action listener)
    {
        Remove(type, listener);
    }

    public static void RemoveEventListener(CustomEventType type, EventListener listener)
    {
        Remove(type, listener);
    }

    static void Add(CustomEventType type, Delegate listener)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(type, out list))
        {
            listeners[type] = list = new List<Delegate>();
        }
        list.Add(listener);
    }

    static void Remove(CustomEventType type, Delegate listener)
    {
        List<Delegate> list;
        if (listeners.TryGetValue(type, out list))
        {
            // Remove drops only the first equal delegate, so a listener added twice must be
            // removed twice. Delegates compare by target and method, so a freshly made
            // method-group delegate still matches.
            list.Remove(listener);
        }
    }

    public static void SendEvent(CustomEventType type, params object[] args)
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(type, out list))
            return;
        // Iterating over a copy lets a listener add or remove listeners during dispatch. A
        // listener removed mid-dispatch still runs this time.
        foreach (var listener in list.ToArray())
        {
            // Action listeners are called without the arguments.
            var action = listener as Action;
            if (action != null)
                action();
            else
                ((EventListener)listener)(args);
        }
    }
}
