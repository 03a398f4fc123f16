/// <summary>
/// Menus of NavigationManager, in the order of its menuArr.
/// </summary>
public enum Menu
{
    Coin,
    Garage,
    Lose,
    Main,
    Town,
    Settings,
    MoreGames,
    LeagueList
}
