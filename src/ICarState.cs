/// <summary>
/// A state of CarStateMachine; AbstractCarState holds the shared transitions.
/// </summary>
public interface ICarState
{
    void UpdateState();
    void EnterState();
    void OnEvent(Events eventName);
    void OnCollision();
}
