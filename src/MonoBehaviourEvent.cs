/*
 * Base class that subscribes the events passed to RegisterEvents in OnEnable and unsubscribes them
 * in OnDisable. Subclasses call RegisterEvents in Awake, which runs before OnEnable.
 */
using UnityEngine;

public class MonoBehaviourEvent : MonoBehaviour {

    private KGBase[] eventsArr;

	protected void RegisterEvents(params KGBase[] events)
    {
        this.eventsArr = events;
    }

    protected virtual void onenable()
    {
    }

    void OnEnable()
    {
        // eventsArr is unset until RegisterEvents runs, so every subclass must call it.
        for(int i = 0; i < eventsArr.Length; i++)
        {
            eventsArr[i].StartListening();
        }

        onenable();
    }

    void OnDisable()
    {
        for (int i = 0; i < eventsArr.Length; i++)
        {
            eventsArr[i].StopListening();
        }
    }
}
