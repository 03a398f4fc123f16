/// <summary>
/// Names of the events sent through EventManager.
/// </summary>
public enum Events
{
    StartGame,
    PlayerDeath,
    PlayerMove,
    PlayerCarCreate,
    CenterOnPlayer,
    NextMission,
    BreakPress,
    SoftReborn,
    SoftRestart,
    Horn,
    TriggerReborn,
    MissionTrigger,
    SetZeroPosition,
    ChangeTownAlertStatus
}
