/*
 * Toggles a UI Shadow on the BreakPress event: the shadow is hidden while the brake is pressed and
 * shown otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakPress : MonoBehaviourEvent
{
    private Shadow shadow;

    private void Awake()
    {
        shadow = GetComponent<Shadow>();
        RegisterEvents(
            new KGEvent<bool>(Events.BreakPress, BreakStatus)
        );
    }
    
    private void BreakStatus(bool isPressed)
    {
        shadow.enabled = !isPressed;
    }
}
