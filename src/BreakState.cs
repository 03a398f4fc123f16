/// <summary>
/// Braking state. On entry it computes a constant deceleration from v² = 2ad so the car halts at
/// stopDistance; for example, speed 10 with 5 units to go gives −10. It stops when speed or
/// distance runs out.
/// </summary>
public class BreakState : AbstractCarState
{
    private float calcDecel;

    public BreakState(CarStateMachine sm) : base(sm)
    {
    }

    public override void EnterState()
    {
        float dist = GetDistance() - state.stopDistance;
        calcDecel = - (state.curSpeed * state.curSpeed) / (2 * dist);

        state.SetStopLightStatus(true);
    }

    public override void UpdateState()
    {
        if (state.curSpeed > 0 && GetDistance() > state.stopDistance)
        {
            MoveForward(calcDecel);
        }
        else
        {
            ToStopState();
        }
    }
}
