/// <summary>
/// Standing state with speed at zero and the stop light on. Once GetDistance exceeds startDistance,
/// the car begins its delayed departure.
/// </summary>
public class StopState : AbstractCarState
{
    public StopState(CarStateMachine sm) : base(sm)
    {
    }

    public override void EnterState()
    {
        state.curSpeed = 0;
        state.SetStopLightStatus(true);
    }

    public override void UpdateState()
    {
        float distance = GetDistance();
        if (distance > state.startDistance)
        {
            ToStartMovementState();
        }
    }
}
