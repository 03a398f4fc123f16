/*
 * Switches between full-screen menus and the in-game HUD. Menus sit in an array indexed by the
 * Menu enum, and a small stack records the path through them: Main and Lose reset it to one base
 * entry, and other menus push on top. Back (Escape or GoBack) first closes any open pop-up, then
 * pops a level, and quits the application at the base. After a menu is enabled, its show action
 * sets the coin button, coin display and league UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class NavigationManager : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject loseMenu;
    public GameObject garageMenu;
    public GameObject coinMenu;
    public GameObject townMenu;
    public GameObject settingsMenu;
    public GameObject moreGamesMenu;
    public GameObject leagueListMenu;

    public GameObject menuCanvasObj;
    public Canvas hudCanvas;
    public GameObject getMoreCoinsButton;
    public GameObject coinsDisplay;


    public GameObject odometr;
    public GameObject pauseButton;
    public GameObject fps;
    public GameObject breakPedal;

    public WeatherManager weatherManager;

    private GameObject[] menuArr;

    //Stack
    private Menu[] menuStack;
    private int stackIndex;

    //Events
    private Dictionary<Menu, System.Action> onMenuShow;

    private Canvas menuCanvas;
    private GraphicRaycaster menuGraphicRayCaster;
    private MenuPopUpManager menuPopUp;

    private LeagueUI leagueUI;

    void Awake()
    {
        //Same order as in Menu enum!
        menuArr = new GameObject[8];
        // Slots are filled by enum value, so the array length of 8 must cover every Menu value.
        menuArr[(int)Menu.Coin] = coinMenu;
        menuArr[(int)Menu.Garage] = garageMenu;
        menuArr[(int)Menu.Lose] = loseMenu;
        menuArr[(int)Menu.Main] = mainMenu;
        menuArr[(int)Menu.Town] = townMenu;
        menuArr[(int)Menu.Settings] = settingsMenu;
        menuArr[(int)Menu.MoreGames] = moreGamesMenu;
        menuArr[(int)Menu.LeagueList] = leagueListMenu;

        MenuShowSetup();

        //Size 5, so player can come to e.g. Lose menu+Garage menu+Settings menu and still go back
        menuStack = new Menu[5];
        ClearMenuStack(Menu.Main);

        menuCanvas = menuCanvasObj.GetComponent<Canvas>();
        menuGraphicRayCaster = menuCanvasObj.GetComponent<GraphicRaycaster>();
        menuPopUp = GetComponent<MenuPopUpManager>();
        leagueUI = GetComponent<LeagueUI>();
    }

    void Start()
    {
        odometr.SetActive(false);
        pauseButton.SetActive(false);
    }

    /// <summary>
    /// Only one of the HUD and the menu canvas is live at a time; turning off the canvas and its
    /// raycaster stops menu buttons from taking input during play. The brake pedal shows only in
    /// play with alternative controls.
    /// </summary>
    public void DisplayHUDElements(bool isShow)
    {
        odometr.SetActive(isShow);
        pauseButton.SetActive(isShow);
        menuCanvas.enabled = !isShow;
        menuGraphicRayCaster.enabled = !isShow;

        breakPedal.SetActive(isShow && Storage.isAlternativeControls());
    }

    void MenuShowSetup()
    {
        // Menus without an entry here, such as LeagueList, leave the coin button and display as
        // the previous menu set them.
        onMenuShow = new Dictionary<Menu, System.Action>();

        onMenuShow[Menu.Main] = () =>
        {
            getMoreCoinsButton.SetActive(true);
            coinsDisplay.SetActive(true);

            LeagueManager.Instance.ShowUI(true);
        };

        onMenuShow[Menu.Lose] = () =>
        {
            // The lose menu also turns the HUD off again, undoing HideMenu.
            DisplayHUDElements(false);
            getMoreCoinsButton.SetActive(true);
            coinsDisplay.SetActive(true);

            LeagueManager.Instance.ShowUI(false);
        };

        onMenuShow[Menu.Garage] = () =>
        {
            getMoreCoinsButton.SetActive(true);
            coinsDisplay.SetActive(true);
        };

        onMenuShow[Menu.Town] = () =>
        {
            getMoreCoinsButton.SetActive(true);
            coinsDisplay.SetActive(true);
        };

        onMenuShow[Menu.Coin] = () =>
        {
            getMoreCoinsButton.SetActive(false);
            coinsDisplay.SetActive(true);
        };

        onMenuShow[Menu.Settings] = () =>
        {
            getMoreCoinsButton.SetActive(false);
            coinsDisplay.SetActive(false);
        };

        onMenuShow[Menu.MoreGames] = () =>
        {
            getMoreCoinsButton.SetActive(false);
            coinsDisplay.SetActive(false);
        };
    }

    #region Stack operations
    void ClearMenuStack(Menu menu)
    {
        menuStack[0] = menu;
        stackIndex = 0;
    }

    Menu PopMenuStack()
    {
        // The index is decremented first, so this returns the menu below the current one. From
        // Main(0), Garage(1), Settings(2), one pop leaves Garage at index 1.
        stackIndex--;
        return menuStack[stackIndex];
    }

    void PushMenuStack(Menu menu)
    {
        // Main and Lose become the new base, so back from either quits, and back from any menu
        // opened above them returns to them.
        if(menu == Menu.Main || menu == Menu.Lose)
        {
            ClearMenuStack(menu);
        }
        else
        {
            stackIndex++;
            menuStack[stackIndex] = menu;
        }
    }
    #endregion

    void ShowMenu(Menu menu)
    {
        // Closing a pop-up first keeps it from staying open over the new menu.
        menuPopUp.GoBack();
        PushMenuStack(menu);
        EnableMenu(menu);
    }

    void EnableMenu(Menu menu)
    {
        for (int i = 0; i < menuArr.Length; i++)
        {
            // Afterwards exactly one menu is active, and its show action runs only after that
            // activation.
            menuArr[i].SetActive((int)menu == i);
        }
        System.Action menuShowAct;

        if(onMenuShow.TryGetValue(menu, out menuShowAct))
        {
            menuShowAct();
        }
    }

    public void HideMenu()
    {
        getMoreCoinsButton.SetActive(false);
        DisplayHUDElements(true);
        // During play Lose becomes the base, so the stack after a run starts from the lose menu.
        ClearMenuStack(Menu.Lose);

        leagueUI.HideAll();

        for (int i = 0; i < menuArr.Length; i++)
        {
            menuArr[i].SetActive(false);
        }
    }

    public void GoBack()
    {
        if (menuPopUp.GoBack())
        {
            return;
        }

        if (stackIndex == 0)
        {
            Application.Quit();
        }
        else
        {
            Menu menu = PopMenuStack();
            EnableMenu(menu);
        }
    }

    public void ShowNoEnterPopUp()
    {
        menuPopUp.ShowLeagueNoEnter();
    }

    // Called by button
    public void ShowLeagueList()
    {
        Analytics.CustomEvent("menuLeagueList", new Dictionary<string, object>
        {
            { "button", "LeagueList" }
        });
        ShowMenu(Menu.LeagueList);
    }

    // Called by button
    public void ShowNameInput()
    {
        Analytics.CustomEvent("menuNameInput", new Dictionary<string, object>
        {
            { "button", "NameInput" }
        });
        // The name input is a pop-up, not a stack menu, so back closes it without popping a level.
        menuPopUp.ShowLeagueEnterName();
    }

    public void ShowGarage()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object>
        {
            { "button", "Garage" }
        });
        // Normal weather is set before the garage opens.
        weatherManager.SetNormalWeather();
        ShowMenu(Menu.Garage);
    }

    public void ShowCoinMarket()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object>
        {
            { "button", "ShowCoinMarket" }
        });
        ShowMenu(Menu.Coin);
    }

    public void ShowSettingsMenu()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object>
        {
            { "button", "Settings" }
        });
        ShowMenu(Menu.Settings);
    }

    public void ShowTownMenu()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object>
        {
            { "button", "Town" }
        });
        Storage.ChangeNewTownAlert(false);
        ShowMenu(Menu.Town);
    }

    public void ShowLoseMenu()
    {
        ShowMenu(Menu.Lose);
    }

    public void ShowMoreGames()
    {
        Analytics.CustomEvent("menuButtonPress", new Dictionary<string, object>
        {
            { "button", "BelnomexMoreGames" }
        });
        ShowMenu(Menu.MoreGames);
    }

    public bool isInGarageMenu()
    {
        // After HideMenu the top entry is Lose, so this returns false during play.
        if(stackIndex < 0)
            return false;

        return (menuStack[stackIndex] == Menu.Garage);
    }

    void Update()
    {
        // Unity also reports the Android back button as Escape, so both go through GoBack.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
    }
}
