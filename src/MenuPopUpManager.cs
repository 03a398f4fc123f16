/*
 * Shows one menu pop-up at a time from a table indexed by the MenuPopUp enum. Opening any pop-up
 * first closes the current one. GoBack closes it and reports whether one was open, which lets a
 * caller treat a back press as handled.
 */
using UnityEngine;

public class MenuPopUpManager : MonoBehaviour
{
    public GameObject leagueNoEnter;
    public GameObject leagueEnterName;
    public GameObject leagueReward;
    public GameObject present;
    public GameObject howToPlay;
    public GameObject howToPlay2;
    public GameObject howToPlay3;
    public GameObject thankYou;
    public GameObject gdprPopUp;
    public GameObject rateUsPopUp;
    
    private GameObject[] menuArr;
    private bool isShowPopUp;
    private MenuPopUp curPopUp;

    void Awake()
    {
        //Same order as in MenuPopUp enum!
        menuArr = new GameObject[10];
        // Slots are filled by enum value, so the array length of 10 must cover every value
        // assigned here.
        menuArr[(int)MenuPopUp.LeagueNoEnter] = leagueNoEnter;
        menuArr[(int)MenuPopUp.LeagueEnterName] = leagueEnterName;
        menuArr[(int)MenuPopUp.LeagueReward] = leagueReward;
        menuArr[(int)MenuPopUp.Present] = present;
        menuArr[(int)MenuPopUp.HowToPlay] = howToPlay;
        menuArr[(int)MenuPopUp.HowToPlay2] = howToPlay2;
        menuArr[(int)MenuPopUp.HowToPlay3] = howToPlay3;
        menuArr[(int)MenuPopUp.ThankYou] = thankYou;
        menuArr[(int)MenuPopUp.GDPRMain] = gdprPopUp;
        menuArr[(int)MenuPopUp.RateUs] = rateUsPopUp;

        isShowPopUp = false;
    }

    void ShowPopUp(MenuPopUp popUp)
    {
        // Closing first means curPopUp and isShowPopUp always describe the single pop-up shown.
        GoBack();
        isShowPopUp = true;
        curPopUp = popUp;
        menuArr[(int)popUp].SetActive(true);
    }

    public bool GoBack()
    {
        if (isShowPopUp)
        {
            // ShowPopUp also goes through here, so replacing the league no-enter prompt with
            // another pop-up logs the decline event just as a back press does.
            if(curPopUp == MenuPopUp.LeagueNoEnter && FirebaseCheckDependencies.canUse)
                Firebase.Analytics.FirebaseAnalytics.LogEvent("DeclineFirstTimeLeaguePrompt");

            menuArr[(int)curPopUp].SetActive(false);
            isShowPopUp = false;
            // True means the back press was used up closing a pop-up; false means none was open.
            return true;
        }
        return false;
    }

    public void ShowGDPR()
    {
        ShowPopUp(MenuPopUp.GDPRMain);
    }

    public void ShowRateUs()
    {
        ShowPopUp(MenuPopUp.RateUs);
    }

    public void ShowLeagueEnterName()
    {
        ShowPopUp(MenuPopUp.LeagueEnterName);
    }

    public void ShowLeagueNoEnter()
    {
        ShowPopUp(MenuPopUp.LeagueNoEnter);
    }

    public void ShowHowToPlay()
    {
        ShowPopUp(MenuPopUp.HowToPlay);
    }

    public void ShowHowToPlay2()
    {
        ShowPopUp(MenuPopUp.HowToPlay2);
    }
    public void ShowHowToPlay3()
    {
        ShowPopUp(MenuPopUp.HowToPlay3);
    }

    public void ShowPresent()
    {
        ShowPopUp(MenuPopUp.Present);
    }

    public void ShowThankYou()
    {
        ShowPopUp(MenuPopUp.ThankYou);
    }

    public void ShowLeagueReward()
    {
        ShowPopUp(MenuPopUp.LeagueReward);
    }
}
