/*
 * Pairs an Events name with a callback so MonoBehaviourEvent can subscribe and unsubscribe through
 * EventManager. The generic form is for one-argument events and the plain form for parameterless
 * ones. RebornStruct is the PlayerCarCreate argument, carrying the spawn position and whether the
 * car is reborn.
 */
using UnityEngine.Events;

public struct RebornStruct
{
    public UnityEngine.Vector3 position;
    public bool isReborn;

    public RebornStruct(bool isReborn, UnityEngine.Vector3 position)
    {
        this.isReborn = isReborn;
        this.position = position;
    }
}

/// <summary>
/// Common base type, so a single params array can hold both kinds of events.
/// </summary>
public abstract class KGBase
{
    public abstract void StartListening();
    public abstract void StopListening();
}

public class KGEvent<T> : KGBase
{
    /// <summary>
    /// The same delegate is used for both Start and Stop, so RemoveListener matches the listener
    /// that was added.
    /// </summary>
    UnityAction<T> function;
    Events eventName;

    public KGEvent(Events eventName, UnityAction<T> function)
    {
        this.eventName = eventName;
        this.function = function;
    }

    public override void StartListening()
    {
        EventManager.StartListening<T>(eventName, function);
    }

    public override void StopListening()
    {
        EventManager.StopListening<T>(eventName, function);
    }
}

public class KGEvent : KGBase
{
    UnityAction function;
    Events eventName;

    public KGEvent(Events eventName, UnityAction function)
    {
        this.eventName = eventName;
        this.function = function;
    }

    public override void StartListening()
    {
        EventManager.StartListening(eventName, function);
    }

    public override void StopListening()
    {
        EventManager.StopListening(eventName, function);
    }
}
