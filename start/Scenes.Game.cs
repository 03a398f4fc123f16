// Scene 1 (game): the menu object with its managers, the menus, the HUD and the pop-ups.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        // What the later parts of scene 1 hang their objects on.
        static GameObject menu;
        /// <summary>
        /// These are set in BuildGame. menuCanvas carries the menus and league panels; popUpCanvas
        /// carries the pop-ups passed to BuildPopUps.
        /// </summary>
        static Transform menuCanvas, popUpCanvas;

        /// <summary>
        /// The managers are added first so that buttons can bind to them. The later Build steps
        /// read nav's panels and menu's components, so they must keep running after the assignments
        /// above them.
        /// </summary>
        static void BuildGame()
        {
            menu = Obj("Menu");
            // Every manager lives on the one menu object, so GetComponent on it finds its
            // siblings, as RateUsManager and LeagueManager are found later.
            NavigationManager nav = Add<NavigationManager>(menu);
            MenuManager menuManager = Add<MenuManager>(menu);
            PopUpsManager popUps = Add<PopUpsManager>(menu);
            ControlSwither controls = Add<ControlSwither>(menu);
            MenuPopUpManager popUpMenu = Add<MenuPopUpManager>(menu);
            PauseManager pause = Add<PauseManager>(menu);
            Add<RateUsManager>(menu);
            LeagueManager league = Add<LeagueManager>(menu);
            LeagueUI leagueUI = Add<LeagueUI>(menu);
            LeagueDataUI leagueData = Add<LeagueDataUI>(menu);
            LeagueListUI leagueList = Add<LeagueListUI>(menu);
            GlobalListUI globalList = Add<GlobalListUI>(menu);
            LeagueRewardUI leagueReward = Add<LeagueRewardUI>(menu);

            // A null parent makes the canvas a root object.
            GameObject canvas = Ui("MenuCanvas", null);
            Add<Canvas>(canvas);
            Add<GraphicRaycaster>(canvas);
            Transform c = menuCanvas = canvas.transform;
            nav.menuCanvasObj = canvas;

            nav.mainMenu = Panel("MainMenu", c, true);
            Transform main = nav.mainMenu.transform;
            // Each button binds to a method of its target by name.
            Btn("Play", main, menuManager, "ButtonStartGame");
            Btn("Garage", main, nav, "ShowGarage");
            Btn("Town", main, nav, "ShowTownMenu");
            Btn("Settings", main, nav, "ShowSettingsMenu");
            Btn("MoreGames", main, nav, "ShowMoreGames");

            // The lose menu's coin counter also creates the "Score" label that BuildExtras looks
            // up.
            nav.loseMenu = Panel("LoseMenu", c);
            Transform lose = nav.loseMenu.transform;
            Btn("Restart", lose, menuManager, "RestartGame");
            Btn("Garage", lose, nav, "ShowGarage");
            Btn("Town", lose, nav, "ShowTownMenu");
            menuManager.endPlayScoreManager = BuildCoinCounter(lose);

            nav.garageMenu = Panel("GarageMenu", c);
            nav.coinMenu = Panel("CoinMenu", c);
            nav.townMenu = Panel("TownMenu", c);
            nav.settingsMenu = Panel("SettingsMenu", c);
            Btn("Controls", nav.settingsMenu.transform, controls, "ShowControls");
            nav.moreGamesMenu = Panel("MoreGamesMenu", c);
            nav.leagueListMenu = Panel("LeagueListMenu", c);
            // Every submenu except the league list gets a Back to GoBack. The league list's Back
            // calls LeagueManager.HideList instead; Click resolves the shared name by which panel
            // is shown.
            foreach (GameObject m in new[] { nav.garageMenu, nav.coinMenu, nav.townMenu, nav.settingsMenu, nav.moreGamesMenu })
                Btn("Back", m.transform, nav, "GoBack");
            Btn("Back", nav.leagueListMenu.transform, league, "HideList");

            // GetMoreCoins and CoinsDisplay hang directly on the menu canvas, outside every panel.
            nav.getMoreCoinsButton = Btn("GetMoreCoins", c, nav, "ShowCoinMarket").gameObject;
            nav.coinsDisplay = Ui("CoinsDisplay", c);
            Add<CoinsDisplay>(nav.coinsDisplay).textDisplay = Label("Coins", nav.coinsDisplay.transform);

            BuildHud(nav, menuManager, pause);
            // The pop-up canvas exists before BuildPopUps runs. BuildPopUps runs before
            // BuildLeagueUI, which reads the pop-up panels from MenuPopUpManager.
            popUpCanvas = Ui("PopUpCanvas", null).transform;
            Add<Canvas>(popUpCanvas.gameObject);
            BuildPopUps(popUpCanvas, nav, menuManager, popUps, controls, popUpMenu);
            BuildLeagueUI(c, nav, leagueUI, leagueData, leagueList, globalList, leagueReward);
            BuildWorld(nav);
            BuildStore();
            BuildSettings();
            BuildExtras();
        }

        /// <summary>An odometer of digits, each a column of two texts that roll.</summary>
        static Odometr BuildOdometr(GameObject go, int digits)
        {
            // Odometr is added before its digit children are created under the same object.
            Odometr odometr = Add<Odometr>(go);
            for (int i = 0; i < digits; i++) {
                OdometrDigit digit = Add<OdometrDigit>(Ui("Digit" + i, go.transform));
                // The last digit built is flagged, e.g. Digit3 of a four-digit counter.
                digit.isFistDigit = i == digits - 1;
                // "Next" is at index 0 and "Digit" at index 1. The rect array keeps the same order
                // as the text array.
                digit.digitTextArr = new Text[] { Label("Next", digit.transform), Label("Digit", digit.transform) };
                digit.digitRectArr = new RectTransform[] { digit.digitTextArr[0].rectTransform, digit.digitTextArr[1].rectTransform };
            }
            return odometr;
        }

        static EndPlayScoreManager BuildCoinCounter(Transform lose)
        {
            GameObject counter = Ui("CoinCounter", lose);
            // The lose menu's counter has 4 digits; the HUD odometer has 5.
            BuildOdometr(counter, 4);
            EndPlayScoreManager end = Add<EndPlayScoreManager>(counter);
            end.displayTime = 1;
            end.scoreToCoinCoeff = 0.1f;
            end.wrongScoreToCoinCoeff = 0.15f;
            end.scoreText = Label("Score", lose);
            end.dailyRewardText = Label("DailyReward", lose);
            end.floatingCoins = Label("FloatingCoins", lose);
            // Each Animator sits on the label it belongs to.
            end.anim = Add<Animator>(end.floatingCoins.gameObject);
            end.dailyCoinAnim = Add<Animator>(end.dailyRewardText.gameObject);
            end.hiScoreFlag = Ui("HighScoreFlag", lose, false);
            // The NEW BEST! text is a child of hiScoreFlag, so it shows and hides with the flag.
            Label("NewBest", end.hiScoreFlag.transform, "NEW BEST!");
            return end;
        }

        static void BuildHud(NavigationManager nav, MenuManager menuManager, PauseManager pause)
        {
            GameObject hud = Ui("HudCanvas", null);
            // nav keeps the Canvas component, not the object, so disabling it hides the whole HUD
            // from Shown without deactivating it.
            nav.hudCanvas = Add<Canvas>(hud);
            nav.odometr = Ui("Odometr", hud.transform);
            BuildOdometr(nav.odometr, 5);
            nav.pauseButton = Btn("Pause", hud.transform, pause, "ShowPauseMenu").gameObject;
            nav.fps = Ui("FPS", hud.transform);
            Add<Text>(nav.fps);
            Add<DisplayFPS>(nav.fps);
            nav.breakPedal = Ui("BreakPedal", hud.transform, false);
            Add<Image>(nav.breakPedal);
            Add<Shadow>(nav.breakPedal);
            Add<BreakPress>(nav.breakPedal);
            // The horn button is a child of the odometer, so it shows and hides with it.
            Btn("Horn", nav.odometr.transform, menuManager, "HornPress");
            pause.pauseOverlay = Panel("PauseOverlay", hud.transform);
            Btn("Resume", pause.pauseOverlay.transform, pause, "HidePauseMenu");
        }

        static void BuildPopUps(Transform c, NavigationManager nav, MenuManager menuManager, PopUpsManager popUps, ControlSwither controls, MenuPopUpManager popUpMenu)
        {
            // The pop-ups are assigned in the same order as the MenuPopUp enum.
            popUpMenu.leagueNoEnter = Panel("LeagueNoEnter", c);
            popUpMenu.leagueEnterName = Panel("LeagueEnterName", c);
            popUpMenu.leagueReward = Panel("LeagueReward", c);
            popUpMenu.present = Panel("Present", c);
            popUpMenu.howToPlay = Panel("HowToPlay", c);
            popUpMenu.howToPlay2 = Panel("HowToPlay2", c);
            popUpMenu.howToPlay3 = Panel("HowToPlay3", c);
            popUpMenu.thankYou = Panel("ThankYou", c);
            popUpMenu.gdprPopUp = Panel("GDPRPopUp", c);
            popUpMenu.rateUsPopUp = Panel("RateUs", c);
            Btn("RateStore", popUpMenu.rateUsPopUp.transform, menuManager.GetComponent<RateUsManager>(), "GoToStore");
            // Every pop-up except HowToPlay gets a Close bound to GoBack. HowToPlay's Close calls
            // CloseControlsSelect instead.
            foreach (GameObject p in new[] { popUpMenu.leagueNoEnter, popUpMenu.leagueEnterName, popUpMenu.leagueReward, popUpMenu.present,
                popUpMenu.howToPlay2, popUpMenu.howToPlay3, popUpMenu.thankYou, popUpMenu.gdprPopUp, popUpMenu.rateUsPopUp })
                Btn("Close", p.transform, nav, "GoBack");

            Transform howTo = popUpMenu.howToPlay.transform;
            controls.standardButtonImage = Btn("StandardControls", howTo, controls, "DisableAlternativeControlScheme").GetComponent<Image>();
            // The field name advancedButtonImgage is used as the component declares it.
            controls.advancedButtonImgage = Btn("AlternativeControls", howTo, controls, "EnableAlternativeControlScheme").GetComponent<Image>();
            Btn("Close", howTo, controls, "CloseControlsSelect");
            // Both sprites are created in code; they are the images ControlSwither swaps between.
            controls.selectedButtonSprite = new Sprite("selected");
            controls.notSelectedButtonSprite = new Sprite("notSelected");

            popUps.continuePopUp = Panel("ContinuePopUp", c);
            Transform cont = popUps.continuePopUp.transform;
            // ContinueClose counts down from maxTime 5 in the Countdown label and holds the
            // MenuManager it calls.
            ContinueClose close = Add<ContinueClose>(popUps.continuePopUp);
            close.maxTime = 5;
            close.timeText = Label("Countdown", cont);
            close.menuManager = menuManager;
            Btn("PayCoins", cont, menuManager, "PayForRebornButtonClick");
            Btn("WatchAd", cont, menuManager, "WathAdForRebornButtonClick");
            Btn("NoThanks", cont, menuManager, "ContinuePopUpClose");
        }
    }
}
