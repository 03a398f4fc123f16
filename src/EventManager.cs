/*
 * Static event bus. eventsDict maps each Events value, as an int, to one UnityEvent, created by
 * the first StartListening call for that value. An event is either parameterless or a
 * UnityEventT<T>, and the stored object is cast back with as. A caller must therefore use the same
 * parameter type for a given event every time. Triggering an event that has no entry does nothing.
 * Because the dictionary is static, subscriptions outlive any single EventManager instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete generic subclass, so EventManager can create a one-argument event for any T with new.
/// </summary>
public class UnityEventT<T0> : UnityEvent<T0>
{

}

public class EventManager : MonoBehaviour
{
    private static Dictionary<int, UnityEventBase> eventsDict = new Dictionary<int, UnityEventBase>();
    private static UnityEventT<float> moveEvent;

    public static void StartListening(Events eventName, UnityAction function)
    {
        UnityEventBase curEvent;

        if (eventsDict.TryGetValue((int)eventName, out curEvent))
        {
            var targetEvent = curEvent as UnityEvent;
            targetEvent.AddListener(function);
        }
        else
        {
            // The event object is created only on the first subscription for this name and is
            // reused by every later one.
            curEvent = new UnityEvent();
            var targetEvent = curEvent as UnityEvent;
            targetEvent.AddListener(function);
            eventsDict.Add((int)eventName, curEvent);
        }
    }

    public static void StartListening<T>(Events eventName, UnityAction<T> function)
    {
        UnityEventBase curEvent;

        if (eventsDict.TryGetValue((int)eventName, out curEvent))
        {
            var targetEvent = curEvent as UnityEventT<T>;
            targetEvent.AddListener(function);
        }
        else
        {
            curEvent = new UnityEventT<T>();
            var targetEvent = curEvent as UnityEventT<T>;
            targetEvent.AddListener(function);
            eventsDict.Add((int)eventName, curEvent);
        }
    }

    public static void StopListening<T>(Events eventName, UnityAction<T> function)
    {
        // Unsubscribing from an event that was never subscribed is a no-op.
        if (eventsDict.ContainsKey((int)eventName))
        {
            var paramedEvent = eventsDict[(int)eventName] as UnityEventT<T>;
            paramedEvent.RemoveListener(function);
        }
    }

    public static void StopListening(Events eventName, UnityAction function)
    {
        if (eventsDict.ContainsKey((int)eventName))
        {
            var paramedEvent = eventsDict[(int)eventName] as UnityEvent;
            paramedEvent.RemoveListener(function);
        }
    }

    public static void TriggerEvent(Events eventName)
    {
        UnityEventBase curEvent;

        if (eventsDict.TryGetValue((int)eventName, out curEvent))
        {
            var targetEvent = curEvent as UnityEvent;
            targetEvent.Invoke();
        }
    }

    public static void TriggerEvent<T>(Events eventName, T arg)
    {
        UnityEventBase curEvent;

        if (eventsDict.TryGetValue((int)eventName, out curEvent))
        {
            var targetEvent = curEvent as UnityEventT<T>;
            targetEvent.Invoke(arg);
        }
    }

    /// <summary>
    /// The first call looks up the PlayerMove event and caches it in moveEvent, and later calls
    /// skip the dictionary. A PlayerMove listener must already exist at that first call. Removing
    /// listeners later keeps the same event object in eventsDict, so the cached reference stays
    /// current.
    /// </summary>
    public static void TriggerMoveEvent(float pos)
    {
        if (moveEvent != null)
        {
            moveEvent.Invoke(pos);
        }
        else
        {
            UnityEventBase temp;

            eventsDict.TryGetValue((int)Events.PlayerMove, out temp);
            moveEvent = temp as UnityEventT<float>;
            moveEvent.Invoke(pos);
        }
    }
}
