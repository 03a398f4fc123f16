/// <summary>
/// State of the league session; Disabled is the default and shows nothing.
/// </summary>
public enum LeagueStatus
{
    Disabled,
    Loading,
    Ready,
    Error
}
