/*
 * Coordinates the league for the scene. Awake publishes the static Instance and collects the
 * league UI components from the same GameObject. Start reads the stored enabled flag and name, and
 * InitLeague builds the League, wires its callbacks to those components and signs in. Status
 * changes from League pass through OnStatusChange to LeagueUI, together with whether the main menu
 * is currently shown. The remaining public methods either forward to the league or drive
 * navigation and the reward popup.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class LeagueManager : MonoBehaviour
{

    NavigationManager navigationManager;

    public static LeagueManager Instance;

    private League league;
    private LeagueUI leagueUI;
    private LeagueDataUI leagueDataUI;
    private LeagueListUI leagueListUI;
    private GlobalListUI globalListUI;
    private LeagueRewardUI leagueRewardUI;
    private LeagueStatus curStatus;

    private MenuPopUpManager popUpsManager;

    private bool isCurMainMenu = true;

    private bool isLeagueEnabled = false;

    void Awake()
    {
        // The last Awake to run wins, since nothing checks for an existing instance.
        Instance = this;
        leagueUI = GetComponent<LeagueUI>();
        leagueDataUI = GetComponent<LeagueDataUI>();
        leagueListUI = GetComponent<LeagueListUI>();
        globalListUI = GetComponent<GlobalListUI>();
        leagueRewardUI = GetComponent<LeagueRewardUI>();
        navigationManager = GetComponent<NavigationManager>();
        popUpsManager = GetComponent<MenuPopUpManager>();
    }

    // Use this for initialization
    void Start()
    {
        isLeagueEnabled = Storage.IsLeagueEnabled();
        InitLeague(Storage.GetLeagueName());
    }

    // Initializes the league component, creates an instance, set the callbacks.
    void InitLeague(string userName, bool firstTime = false)
    {
        if (isLeagueEnabled)
        {
            Debug.Log("League Init,  firstTime: " + firstTime);
            // The initializer assigns onListUpdate, and the += below adds a second handler, so
            // LeagueDataUI and then LeagueListUI both receive each list update. The reward
            // callback goes through the constructor instead.
            this.league = new League(userName, firstTime, leagueRewardUI.RewardUpdate)
            {
                onStatusChange = OnStatusChange,
                onListUpdate = this.leagueDataUI.OnListUpdate
            };
            league.onListUpdate += this.leagueListUI.OnListUpdate;
            league.onGlobalListUpdate += this.globalListUI.OnListUpdate;
            league.onLeagueTimestampChange = this.leagueDataUI.OnTimeStampUpdate;
            league.onGlobalPlaceUpdate = this.globalListUI.OnPlaceUpdate;

            league.SignIn();
        }
        // Runs even when the league is disabled, so the UI always reflects curStatus.
        ShowUI(isCurMainMenu);
    }

    public void AcceptLeague(string userName)
    {
        // The enabled flag is persisted first, so the next Start initializes the league again
        // without asking.
        Storage.SetLeagueEnabled();
        isLeagueEnabled = true;
        InitLeague(userName, true);
    }

    public void ReportGame(int score)
    {
        // When the league is disabled, league is never created and the score is dropped.
        if (isLeagueEnabled)
        {
            league.ReportScore(score);
        }
    }

    public void ShowRewardPopUp()
    {
        // Each pending reward is shown once, because the flag is cleared after the popup opens.
        if (this.leagueRewardUI.needToShow)
        {
            // Leaves the garage menu first so the popup appears over the main menus.
            if (navigationManager.isInGarageMenu())
            {
                navigationManager.GoBack();
            }
            popUpsManager.ShowLeagueReward();
            this.leagueRewardUI.needToShow = false;
            Analytics.CustomEvent("League_Reward");
        }
    }

    public void ShowUI(bool isMainMenu)
    {
        this.isCurMainMenu = isMainMenu;
        ShowUIWithStatus();
    }
    
    public void ShowUIWithStatus()
    {
        switch(curStatus)
        {
            // Disabled changes nothing and leaves the current panels as they are.
            case LeagueStatus.Disabled:
                break;
            case LeagueStatus.Loading:
                {
                    leagueUI.ShowLoading(isCurMainMenu);
                    break;
                }
            case LeagueStatus.Ready:
                {
                    leagueUI.ShowResults(isCurMainMenu);
                    break;
                }
            case LeagueStatus.Error:
                {
                    leagueUI.ShowNoInet(isCurMainMenu);
                    break;
                }
        }
    }

    public void OnStatusChange(LeagueStatus status)
    {
        this.curStatus = status;
        this.ShowUIWithStatus();
    }

    public void HideUI()
    {
        this.leagueUI.HideAll();
    }

    public void Relogin()
    {
        // Unlike ReportGame, this method and ChangeName do not check isLeagueEnabled; league is
        // only set once InitLeague has run with the league enabled.
        this.league.Relogin();
    }

    public void ShowList()
    {
        Analytics.CustomEvent ("League_Show_List");
        this.navigationManager.ShowLeagueList();
    }

    public void HideList()
    {
        this.navigationManager.GoBack();
    }

    public void ChangeName(string userName)
    {
        // The name is stored before it is sent, so the next Start signs in with it.
        Storage.SetLeagueName(userName);
        league.SetName(userName);
    }

}
