/// <summary>
/// Initial state with speed at zero and the stop light on. The StartGame event moves the car to
/// StopState, and other events do nothing here.
/// </summary>
public class WaitingForGameStart : AbstractCarState
{
    public WaitingForGameStart(CarStateMachine sm) : base(sm)
    {
    }

    public override void EnterState()
    {
        state.curSpeed = 0;
        state.SetStopLightStatus(true);
    }

    public override void OnEvent(Events eventName)
    {
        if (eventName == Events.StartGame)
        {
            ToStopState();
        }
    }
}
