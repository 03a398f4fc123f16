/*
 * Holds the car for a random delay before it accelerates, with the stop light already off. For
 * example, a maxStartDelay of 2 gives a delay between 1 and 2 seconds, after which the car moves
 * to SpeedUpState.
 */
using UnityEngine;

public class StartMovementState : AbstractCarState
{
    private float startTime;
    private float endTime;

    public StartMovementState(CarStateMachine sm) : base(sm)
    {
    }

    public override void EnterState()
    {
        startTime = Time.time;
        float rndTime = Random.Range(state.maxStartDelay / 2, state.maxStartDelay);
        endTime = startTime + rndTime;
        state.SetStopLightStatus(false);
    }

    public override void UpdateState()
    {
        if (Time.time > endTime)
        {
            ToSpeedUpState();
        }
    }
}
