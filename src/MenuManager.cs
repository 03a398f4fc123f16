/*
 * Drives a run's life cycle from the menu side. Starting a game hides the menus and fires start
 * events. A player-death event leads either to a continue pop-up, paid with coins or an ad, or to
 * the lose menu, which books achievements, daily quests, league and leaderboard scores and
 * end-of-run coins. Restart and reborn each fire a soft reset event and go back through StartGame.
 * lastScore holds the score at the previous death, so a continue is offered only after enough new
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using MySoomla;
using MySoomla.Store;

[System.Serializable]
public class MenuManager : MonoBehaviourEvent
{
    public EndPlayScoreManager endPlayScoreManager;
    [HideInInspector]
    public bool isGameRunning;

    private NavigationManager navigationManager;
    private PopUpsManager popUpManager;
    private ControlSwither controlSwither;

    private float lastScore;
    private int minScoreForReborn = 50;
    private const int rebornPrice = 299;

    void Awake()
    {
        // Reborn is reached from this event and also from PayForRebornButtonClick.
        RegisterEvents(new KGBase[] {
            new KGEvent(Events.PlayerDeath, ShowLoseMenuOrContinuePopUp),
            new KGEvent(Events.TriggerReborn, Reborn)
        });

        navigationManager = GetComponent<NavigationManager>();
        popUpManager = GetComponent<PopUpsManager>();
        controlSwither = GetComponent<ControlSwither>();
        isGameRunning = false;
    }

    void Start()
    {
        // Runs half a second after start; the prompt is shown once, and only while the league is
        // not yet enabled.
        Invoke("ShowFirstTimeLeaguePrompt", 0.5f);
    }

    void ShowFirstTimeLeaguePrompt()
    {
        if (!Storage.hasShowedLeaguePrompt() && !Storage.IsLeagueEnabled())
        {
            navigationManager.ShowNoEnterPopUp();
            Storage.SetShowedLeaguePrompt();

            if(FirebaseCheckDependencies.canUse)
                Firebase.Analytics.FirebaseAnalytics.LogEvent("ShowFirstTimeLeaguePrompt");
        }
    }

    protected override void onenable()
    {
    }

    public void ButtonStartGame()
    {
        StartGame();
    }

    private void StartGame()
    {
        isGameRunning = true;
        navigationManager.HideMenu();

        // IncGameIndex returns the new run count, which is sent to Unity Analytics and, when
        // Firebase can be used, as the level-start index.
        int curGameIndex = Storage.IncGameIndex();
        AchvManager.Instance.RunOnGameStart();

        EventManager.TriggerEvent(Events.CenterOnPlayer, false);
        EventManager.TriggerEvent(Events.StartGame);

        Analytics.CustomEvent("GameIndex", new Dictionary<string, object>
        {
            { "Index", curGameIndex }
        });
        
        if(FirebaseCheckDependencies.canUse)
            Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelStart, Firebase.Analytics.FirebaseAnalytics.ParameterIndex, curGameIndex);
        controlSwither.ShowControlsFirstTime();

        Storage.SetNotFirstGame();
    }

    private void ShowLoseMenuOrContinuePopUp()
    {
        EventManager.TriggerEvent(Events.CenterOnPlayer, true);

        // A continue pop-up appears after 1 s. Otherwise the league score is reported now and the
        // lose menu follows 1.5 s later.
        if (shouldShowContinuePopUp())
        {
            Invoke("ShowPopUp", 1.0f);
        }
        else
        {
            ShowLoseMenuDelayed(1.5f);
        }
        // This is set after the check, so the next death needs a fresh gain over this score. For
        // example, after a restart (lastScore 0) a death at 120 clears 50, but a later death at
        // 160 gains only 40 and goes straight to the lose menu.
        lastScore = ScoreManager.score;
    }

    bool shouldShowContinuePopUp()
    {
        // City3 needs a gain above 170 and other towns above 50. The player must also hold at
        // least 299 coins or have a rewarded ad available.
        int scoreNeeded = Storage.GetCurTownInd() == (int)TrackEnum.City3
            ? 170
            : minScoreForReborn;
        return ScoreManager.score - lastScore > scoreNeeded
               && (TrafficAssets.COIN_CURRENCY.GetBalance() >= rebornPrice || AdProvider.Instance.CanShowRewardedAd());
    }

    private void ShowPopUp()
    {
        popUpManager.ShowContinuePopUp(true);
    }

    //Called by UI
    public void ContinuePopUpClose()
    {
        Analytics.CustomEvent("PayForReborn", new Dictionary<string, object>
        {
            { "Currency", "NO_PAY" },
            { "Score", Mathf.CeilToInt(ScoreManager.score) }
        });

        popUpManager.ShowContinuePopUp(false);
        // On the pop-up path the league score is reported here, because the delayed path that
        // reports it was skipped.
        ReportLeagueScore();
        ShowLoseMenu();
    }

    private void ShowLoseMenuDelayed(float delay)
    {
        ReportLeagueScore();
        Invoke("ShowLoseMenu", delay);
    }

    private void ReportLeagueScore()
    {
        int curTownInd = Storage.GetCurTownInd();
        // Games in City3 and City4 are not sent to the league.
        if (curTownInd != ((int)TrackEnum.City3) && curTownInd != ((int)TrackEnum.City4))
        {
            LeagueManager.Instance.ReportGame(Mathf.FloorToInt(ScoreManager.score));
        }
    }

    //Called by UI
    public void ShowLoseMenu()
    {
        AdProvider.Instance.ShowAdIfNeeded();
        navigationManager.ShowLoseMenu();

        // Achievements and dailies get the floored score while analytics use the ceiling, so 99.4
        // books 99 and logs 100.
        int roundedScore = Mathf.FloorToInt(ScoreManager.score);

        Analytics.CustomEvent("PlayerDeath", new Dictionary<string, object>
        {
            { "ScoreBracket", GetScoreBracket() },
            { "Score", Mathf.CeilToInt(ScoreManager.score) }
        });
        AchvManager.Instance.IncAchv(AchvType.GameCount, 1);
        AchvManager.Instance.UnlockAchv(AchvType.Distance, roundedScore);
        AchvManager.Instance.IncAchv(AchvType.DistanceSumReward, roundedScore);
        AchvManager.Instance.UnlockAchv(AchvType.DistanceReward, roundedScore);
        AchvManager.Instance.RunOnGameEnd();
        DailyManager.Instance.IncDaily(DailyEnum.Distance, roundedScore);
        DailyManager.Instance.IncDaily(DailyEnum.DistanceSum, roundedScore);
        DailyManager.Instance.IncDaily(DailyEnum.GameCountSum);

        // Pays the daily reward and the end-of-run coins for this run.
        endPlayScoreManager.ShowEndGameCoins();
        SocialProvider.ReportScore(ScoreManager.score);
        if (FirebaseCheckDependencies.canUse)
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Score", "score", ScoreManager.score);
        isGameRunning = false;
        LeagueManager.Instance.ShowRewardPopUp();
    }

    //Called by UI button
    public void HornPress()
    {
        EventManager.TriggerEvent(Events.Horn);
    }

    //Called by UI
    public void PayForRebornButtonClick()
    {
        int balance = StoreInventory.GetItemBalance(TrafficAssets.COIN_CURRENCY.ItemId);
        // Below 299 coins nothing happens; otherwise the coins are taken before play restarts.
        if (balance >= rebornPrice)
        {
            Analytics.CustomEvent("PayForReborn", new Dictionary<string, object>
            {
                { "Currency", "Coin" },
                { "Score", Mathf.CeilToInt(ScoreManager.score) }
            });

            StoreInventory.TakeItem(TrafficAssets.COIN_CURRENCY.ItemId, rebornPrice);
            Reborn();
        }
    }

    //Called by UI
    public void WathAdForRebornButtonClick()
    {
        Analytics.CustomEvent("PayForReborn", new Dictionary<string, object>
        {
            { "Currency", "Ad" },
            { "Score", Mathf.CeilToInt(ScoreManager.score) }
        });

        // Only requests the rewarded ad; this method does not call Reborn.
        AdProvider.Instance.ShowRewardedAd(RewardEnum.Reborn, string.Empty);
    }

    //Called by UI
    public void RestartGame()
    {
        // Clearing lastScore makes the continue threshold count from zero for the new run.
        lastScore = 0;
        Analytics.CustomEvent("GameStart", new Dictionary<string, object>
        {
            { "isReborn", false }
        });
        EventManager.TriggerEvent(Events.SoftRestart);
        StartGame();
    }

    private void Reborn()
    {
        popUpManager.ShowContinuePopUp(false);

        Analytics.CustomEvent("GameStart", new Dictionary<string, object>
        {
            { "isReborn", true }
        });
        EventManager.TriggerEvent(Events.SoftReborn);
        StartGame();
    }

    string GetScoreBracket()
    {
        int roundedScore = Mathf.CeilToInt(ScoreManager.score);
        string scoreBracket = string.Empty;

        // Thresholds are strict and use the ceiled score: 250.2 becomes 251 and lands in
        // moreThan_250, while exactly 250 lands in moreThan_100.
        if (roundedScore > 500)
            scoreBracket = "moreThan_500";
        else if (roundedScore > 250)
            scoreBracket = "moreThan_250";
        else if (roundedScore > 100)
            scoreBracket = "moreThan_100";
        else if (roundedScore > 75)
            scoreBracket = "moreThan_075";
        else if (roundedScore > 50)
            scoreBracket = "moreThan_050";
        else if (roundedScore > 25)
            scoreBracket = "moreThan_025";
        else if (roundedScore > 15)
            scoreBracket = "moreThan_015";
        else if (roundedScore > 10)
            scoreBracket = "moreThan_010";
        else if (roundedScore > 5)
            scoreBracket = "moreThan_005";
        else
            scoreBracket = "moreThan_000";

        return scoreBracket;
    }
}
