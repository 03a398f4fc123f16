// Scene 1 (game): the league's panels, lists and pop-ups; scene 2: the league test scene.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        /// <summary>
        /// The row is built as a root and then made a prefab. With medals true it gets children
        /// Medal1 to Medal3; otherwise the array is empty, not null.
        /// </summary>
        static GameObject ListItem(string name, bool medals)
        {
            GameObject row = Ui(name, null);
            LeagueListItem item = Add<LeagueListItem>(row);
            item.placeText = Label("Place", row.transform);
            item.scoreText = Label("Score", row.transform);
            item.nameText = Label("Name", row.transform);
            item.playerColor = Color.yellow;
            item.medals = new GameObject[medals ? 3 : 0];
            for (int i = 0; i < item.medals.Length; i++)
                item.medals[i] = Ui("Medal" + (i + 1), row.transform, false);
            ((RectTransform)row.transform).sizeDelta = new Vector2(900, 80);
            return EngineLoop.MakePrefab(row);
        }

        static void BuildLeagueUI(Transform c, NavigationManager nav, LeagueUI ui, LeagueDataUI data, LeagueListUI list, GlobalListUI global, LeagueRewardUI reward)
        {
            LeagueManager league = nav.GetComponent<LeagueManager>();
            // The two anchors offset the league display 400 down in the main menu and 300 up in
            // the lose menu.
            ui.mainMenuPosition = (RectTransform)Ui("LeagueMainAnchor", nav.mainMenu.transform).transform;
            ui.mainMenuPosition.anchoredPosition = new Vector2(0, -400);
            ui.loseMenuPosition = (RectTransform)Ui("LeagueLoseAnchor", nav.loseMenu.transform).transform;
            ui.loseMenuPosition.anchoredPosition = new Vector2(0, 300);
            ui.noEnter = Panel("LeagueNoEnterPanel", c);
            ui.noInet = Panel("LeagueNoInternet", c);
            ui.results = Panel("LeagueResults", c);
            ui.loading = Panel("LeagueLoading", c);
            // The league list panel is nav's leagueListMenu, so navigation and LeagueUI share one
            // object.
            ui.leagueList = nav.leagueListMenu;
            ui.loadingListIndicator = Ui("ListLoading", nav.leagueListMenu.transform, false);
            ui.dailyTab = Ui("DailyTab", nav.leagueListMenu.transform);
            ui.globalTab = Ui("GlobalTab", nav.leagueListMenu.transform, false);

            Transform results = ui.results.transform;
            Add<LeagueResultsUI>(ui.results);
            Btn("LeagueList", results, league, "ShowList");
            data.placeText = Label("Place", results);
            data.timeText = Label("Time", results);
            data.timeLeftText = Label("TimeLeft", results);
            data.dayNumText = Label("Day", results);
            data.listDayNumText = Label("ListDay", ui.dailyTab.transform);
            data.indicatorRoot = (RectTransform)Ui("Indicator", results).transform;
            data.upIndicator = Ui("Up", data.indicatorRoot, false);
            data.downIndicator = Ui("Down", data.indicatorRoot, false);
            data.noChangeIndicator = Ui("Same", data.indicatorRoot, false);
            // Three copies of one prefab are stacked: rows 0, 1 and 2 at y 0, -80 and -160.
            data.miniLeagueList = new LeagueListItem[3];
            GameObject miniRow = ListItem("MiniRow", false);
            for (int i = 0; i < 3; i++) {
                data.miniLeagueList[i] = Instantiate<LeagueListItem>(miniRow, results);
                ((RectTransform)data.miniLeagueList[i].transform).anchoredPosition = new Vector2(0, -80 * i);
            }

            // Both the daily and the global rows carry medals; the mini rows do not.
            list.listItemPrefab = ListItem("LeagueRow", true);
            GameObject rewardRow = Ui("RewardRow", null);
            RewardListItem rewardItem = Add<RewardListItem>(rewardRow);
            rewardItem.cointText = Label("Coins", rewardRow.transform);
            rewardItem.medalsText = Label("Medals", rewardRow.transform);
            list.rewardItemPrefab = EngineLoop.MakePrefab(rewardRow);
            list.listRoot = (RectTransform)Ui("DailyList", ui.dailyTab.transform).transform;
            // The layout group arranges the rows that are added under listRoot.
            Add<VerticalLayoutGroup>(list.listRoot.gameObject);
            list.medalDisplay = Label("Medals", nav.leagueListMenu.transform);

            global.listItemPrefab = ListItem("GlobalRow", true);
            global.listItemVipPrefab = ListItem("GlobalVipRow", true);
            global.listRoot = (RectTransform)Ui("GlobalList", ui.globalTab.transform).transform;
            global.nameText = Label("MyName", ui.globalTab.transform);
            global.scoreText = Label("MySum", ui.globalTab.transform);
            global.placeText = Label("MyPlace", ui.globalTab.transform);

            // The tabs: toggles in a group, each showing its tab.
            GameObject tabs = Ui("Tabs", nav.leagueListMenu.transform);
            Add<LeagueTabSelect>(tabs);
            // Both toggles share the group. Clicking a toggle that is in a group always turns it
            // on, so tapping the selected tab again changes nothing.
            ToggleGroup group = Add<ToggleGroup>(tabs);
            Toggle daily = Add<Toggle>(Ui("DailyTabButton", tabs.transform));
            // The daily tab starts selected.
            daily.isOn = true;
            Toggle globalTab = Add<Toggle>(Ui("GlobalTabButton", tabs.transform));
            daily.group = globalTab.group = group;
            // Each toggle's value change calls the LeagueUI method named for its tab.
            daily.onValueChanged.AddPersistentListener(ui, "LeagueDailySelect");
            globalTab.onValueChanged.AddPersistentListener(ui, "LeagueGlobalSelect");

            // NameField is used twice: the list menu's rename binds ChangeNameClick, and the
            // enter-name pop-up binds AcceptButtonClick.
            NameField(Ui("NameChange", nav.leagueListMenu.transform), nav, "NewName", "ChangeName", "ChangeNameClick");
            Btn("Relogin", nav.leagueListMenu.transform, league, "Relogin");
            // RunOtherScene is added to the league list panel itself and bound to GotoLeagueScene.
            Btn("LeagueTest", nav.leagueListMenu.transform, Add<RunOtherScene>(nav.leagueListMenu), "GotoLeagueScene");

            // MenuPopUpManager shares nav's object, and its panels were set in BuildPopUps, which
            // runs before this.
            MenuPopUpManager popUps = nav.GetComponent<MenuPopUpManager>();
            Btn("Enter", popUps.leagueNoEnter.transform, nav, "ShowNameInput");
            NameField(popUps.leagueEnterName, nav, "NameField", "OK", "AcceptButtonClick");

            Transform rewardPopUp = popUps.leagueReward.transform;
            reward.rewardCoinsText = Label("RewardCoins", rewardPopUp);
            reward.rewardMedalsText = Label("RewardMedals", rewardPopUp);
            reward.rewardPlaceText = Label("RewardPlace", rewardPopUp);
        }

        /// <summary>A name input with its OK button (NameInput).</summary>
        static void NameField(GameObject go, NavigationManager nav, string field, string ok, string method)
        {
            // NameInput goes on the given object. Its input field is a child named by field, and
            // its OK button calls method on the NameInput.
            NameInput input = Add<NameInput>(go);
            input.navigationManager = nav;
            input.nameInput = Add<InputField>(Ui(field, go.transform));
            input.okButton = Btn(ok, go.transform, input, method);
        }

        // ---- scene 2: the league test ----

        static void BuildLeagueTest()
        {
            // Scene 2 is built on its own, with LeagueTest beside an Interface canvas.
            Add<LeagueTest>(Obj("LeagueTest"));
            GameObject canvas = Ui("Interface", null);
            Add<Canvas>(canvas);
            Transform c = canvas.transform;
            Interface ui = Add<Interface>(canvas);
            ui.userId = Label("UserId", c);
            ui.leagueId = Label("LeagueId", c);
            ui.leagueData = Label("LeagueData", c);
            ui.userName = Label("UserName", c);
            ui.gameScore = Label("GameScore", c);
            ui.rewardData = Label("RewardData", c);
            ui.namePanel = Panel("NamePanel", c, true);
            ui.nameInput = Add<InputField>(Ui("NameInput", ui.namePanel.transform));
            Btn("OK", ui.namePanel.transform, ui, "NamePromptOk");
            Btn("Play", c, ui, "PlayClick");
            Btn("Relogin", c, ui, "OnReloginButtonClick");
            // Back is created with no target, then bound to SceneLoader.LoadScene with the
            // argument 1, the game scene.
            Btn("Back", c, null, null).onClick.AddPersistentListener(Add<SceneLoader>(canvas), "LoadScene", 1);
        }

        static T Instantiate<T>(GameObject prefab, Transform parent) where T : Component
        {
            // With no System import here, Object is UnityEngine.Object. The copy is parented under
            // parent, and T is read from its root.
            return Object.Instantiate(prefab, parent).GetComponent<T>();
        }
    }
}
