using UnityEngine;

/// <summary>
/// Added at run time to wrecks; removes its object when the next player car is created.
/// </summary>
public class WreckRemover : MonoBehaviourEvent
{
    private void Awake()
    {
        RegisterEvents(new KGEvent<RebornStruct>(Events.PlayerCarCreate, OnPlayerCarCreate));
    }

    private void OnPlayerCarCreate(RebornStruct reborn)
    {
        Destroy(gameObject);
    }
}
