/// <summary>
/// State after hitting the player: speed is zeroed on entry and its updates do nothing, so the car
/// stays put.
/// </summary>
public class CollisionState : AbstractCarState
{
    private float calcDecel;

    public CollisionState(CarStateMachine sm) : base(sm)
    {
    }

    public override void EnterState()
    {
        state.curSpeed = 0;
    }

    public override void UpdateState()
    {
    }
}
