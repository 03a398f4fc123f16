/// <summary>
/// Accelerating state. On entry, speed jumps to startSpeed and the stop light goes off. The car
/// then accelerates by accel until GetDistance falls to breakDistance, and then it brakes.
/// </summary>
public class SpeedUpState : AbstractCarState
{
    public SpeedUpState(CarStateMachine sm) : base(sm)
    {
    }

    public override void UpdateState()
    {
        float distance = GetDistance();
        if (distance > state.breakDistance)
        {
            MoveForward(state.accel);
        }
        else
        {
            ToBreakState();
        }
    }

    public override void EnterState()
    {
        state.curSpeed = state.startSpeed;
        state.SetStopLightStatus(false);
    }
}
