// Scene 1 (game): the league's panels, lists and pop-ups.
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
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
            ui.mainMenuPosition = (RectTransform)Ui("LeagueMainAnchor", nav.mainMenu.transform).transform;
            ui.loseMenuPosition = (RectTransform)Ui("LeagueLoseAnchor", nav.loseMenu.transform).transform;
            ui.noEnter = Panel("LeagueNoEnterPanel", c);
            ui.noInet = Panel("LeagueNoInternet", c);
            ui.results = Panel("LeagueResults", c);
            ui.loading = Panel("LeagueLoading", c);
            ui.leagueList = nav.leagueListMenu;
            ui.loadingListIndicator = Ui("ListLoading", nav.leagueListMenu.transform, false);
            ui.dailyTab = Ui("DailyTab", nav.leagueListMenu.transform);
            ui.globalTab = Ui("GlobalTab", nav.leagueListMenu.transform, false);

            Transform results = ui.results.transform;
            data.placeText = Label("Place", results);
            data.timeText = Label("Time", results);
            data.timeLeftText = Label("TimeLeft", results);
            data.dayNumText = Label("Day", results);
            data.listDayNumText = Label("ListDay", ui.dailyTab.transform);
            data.indicatorRoot = (RectTransform)Ui("Indicator", results).transform;
            data.upIndicator = Ui("Up", data.indicatorRoot, false);
            data.downIndicator = Ui("Down", data.indicatorRoot, false);
            data.noChangeIndicator = Ui("Same", data.indicatorRoot, false);
            data.miniLeagueList = new LeagueListItem[3];
            GameObject miniRow = ListItem("MiniRow", false);
            for (int i = 0; i < 3; i++) {
                data.miniLeagueList[i] = Instantiate<LeagueListItem>(miniRow, results);
                ((RectTransform)data.miniLeagueList[i].transform).anchoredPosition = new Vector2(0, -80 * i);
            }

            list.listItemPrefab = ListItem("LeagueRow", true);
            GameObject rewardRow = Ui("RewardRow", null);
            RewardListItem rewardItem = Add<RewardListItem>(rewardRow);
            rewardItem.cointText = Label("Coins", rewardRow.transform);
            rewardItem.medalsText = Label("Medals", rewardRow.transform);
            list.rewardItemPrefab = EngineLoop.MakePrefab(rewardRow);
            list.listRoot = (RectTransform)Ui("DailyList", ui.dailyTab.transform).transform;
            Add<VerticalLayoutGroup>(list.listRoot.gameObject);
            list.medalDisplay = Label("Medals", nav.leagueListMenu.transform);

            global.listItemPrefab = ListItem("GlobalRow", true);
            global.listItemVipPrefab = ListItem("GlobalVipRow", true);
            global.listRoot = (RectTransform)Ui("GlobalList", ui.globalTab.transform).transform;
            global.nameText = Label("MyName", ui.globalTab.transform);
            global.scoreText = Label("MySum", ui.globalTab.transform);
            global.placeText = Label("MyPlace", ui.globalTab.transform);

            Transform rewardPopUp = nav.GetComponent<MenuPopUpManager>().leagueReward.transform;
            reward.rewardCoinsText = Label("RewardCoins", rewardPopUp);
            reward.rewardMedalsText = Label("RewardMedals", rewardPopUp);
            reward.rewardPlaceText = Label("RewardPlace", rewardPopUp);
        }

        static T Instantiate<T>(GameObject prefab, Transform parent) where T : Component
        {
            return Object.Instantiate(prefab, parent).GetComponent<T>();
        }
    }
}
