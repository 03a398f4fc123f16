/// <summary>
/// Pop-ups of MenuPopUpManager, in the order of its menuArr.
/// </summary>
public enum MenuPopUp
{
    LeagueNoEnter,
    LeagueEnterName,
    LeagueReward,
    Present,
    HowToPlay,
    HowToPlay2,
    HowToPlay3,
    ThankYou,
    GDPRMain,
    RateUs
}
