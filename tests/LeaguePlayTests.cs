/*
 * Drives the league feature end to end through the game's text commands. Before each test the
 * Firebase instances, the user counter and TimeConverter's end-of-day are reset by reflection, so
 * each test begins with an empty database and no signed-in user. Start, Join and Die act as the
 * player. Db and League write what the server would write, while Read, Inbox and Reports observe
 * what the game sent back. The tests follow that order: start or join, let the server publish,
 * then check menus, texts or the inbox.
 */
using System;
using System.Linq;
using System.Reflection;
using Firebase.Auth;
using Firebase.Database;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using D = System.Collections.Generic.Dictionary<string, object>;

/// <summary>The league played from the start: a fresh install, an empty database and a new anonymous user each test.</summary>
public class LeaguePlayTests : StartTest
{
    /// <summary>
    /// Empties the database root and signs out. The anonymous user counter goes back to zero, so
    /// the first sign-in is user1 and a relogin gives user2. TimeConverter's static endOfDay is set
    /// to a DateTime of 2017 ticks, far in the past, so no earlier test's value is left behind.
    /// </summary>
    public LeaguePlayTests()
    {
        Set(FirebaseDatabase.DefaultInstance, "root", null);
        Set(FirebaseAuth.DefaultInstance, "currentUser", null);
        Set(FirebaseAuth.DefaultInstance, "usersCreated", 0);
        Set(null, "endOfDay", new DateTime(2017), typeof(TimeConverter));
        // The static player name would otherwise carry over from an earlier test.
        Interface.playerName = null;
    }

    /// <summary>
    /// Get and Set throw NullReferenceException on a misspelled field, because GetField then
    /// returns null.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static object Get(object o, string field) { return o.GetType().GetField(field, Any).GetValue(o); }
    /// <summary>
    /// For a static field, o is null and the declaring type must be passed, as for endOfDay; with
    /// both null, o.GetType() throws.
    /// </summary>
    static void Set(object o, string field, object value, Type type = null) { (type ?? o.GetType()).GetField(field, Any).SetValue(o, value); }

    /// <summary>
    /// The second line of the screen text, trimmed. The tests read it as the visible buttons, for
    /// example a line ending in ", OK".
    /// </summary>
    static string Buttons() { return Screen().Split('\n')[1].Trim(); }

    /// <summary>Starts the program: the database keeps its data, as the server does, not the old run's listeners.</summary>
    void Start()
    {
        ((System.Collections.IList)Get(FirebaseDatabase.DefaultInstance, "listeners")).Clear();
        // Restart runs only after the old listeners are gone, so the old run's handlers no longer
        // react to the next writes. Each start answers the consent pop-up that GameTest arranges
        // for the EU, and the waits let the start and the menus run.
        Restart();
        Do("wait 2", "click Consent", "wait 2");
    }

    /// <summary>
    /// Half a second after OK covers the sign-in and the first report, which the joining test
    /// checks in the inbox.
    /// </summary>
    void Join(string name = "Ann") { Start(); Do("click Enter", "wait 0.1", "type NameField " + name, "click OK", "wait 0.5"); }
    /// <summary>
    /// JsonConvert turns null into "null", which the tests use to delete a record. The short wait
    /// lets the game's listeners react.
    /// </summary>
    void Db(string path, object value) { Do("db " + path + " " + JsonConvert.SerializeObject(value), "wait 0.1"); }
    /// <summary>
    /// Epoch milliseconds shifted by whole days. Stamp(1) is 86 400 000 ms after now and Stamp(-2)
    /// is two days before. The long literal keeps days * 86400000 from overflowing int.
    /// </summary>
    static long Stamp(int days) { return TimeConverter.CurTimestamp() + days * 86400000L; }

    /// <summary>The server's part: the user in league L1 (stamped days from now) with the players' scores.</summary>
    void League(int days, params (string id, string name, int score)[] players)
    {
        // The user record links user1 to league L1. Its timestamp makes the league current
        // (Stamp(1)) or overdue (Stamp(-2)).
        Db("users/user1", new D { { "leagueId", "L1" }, { "timestamp", Stamp(days) } });
        // Each tuple becomes a child keyed by id: ("u2", "Bob", 90) gives leagues/L1/u2 = {name:
        // Bob, score: 90}.
        Db("leagues/L1", players.ToDictionary(p => p.id, p => (object)new D { { "name", p.name }, { "score", p.score } }));
    }

    /// <summary>The run ends at this score, as a crash ends it.</summary>
    void Die(float score)
    {
        // Score and death are set inside the engine loop, so the death handlers run as in a frame.
        // The wait lets the lose menu and any report follow.
        EngineLoop.Run(() => { ScoreManager.score = score; EventManager.TriggerEvent(Events.PlayerDeath); });
        Do("wait 2");
    }

    static object Read(string path)
    {
        object value = null;
        // Read returns at once, so it relies on adding the handler delivering the current snapshot
        // before the next line. Removing the handler straight away leaves no listener behind. If
        // no snapshot arrived, the result is null.
        EventHandler<ValueChangedEventArgs> h = (s, e) => value = e.Snapshot.Value;
        DatabaseReference r = FirebaseDatabase.DefaultInstance.GetReference(path);
        r.ValueChanged += h;
        r.ValueChanged -= h;
        return value;
    }

    /// <summary>
    /// The game writes reports here as name, score, timestamp and, after a rename, nameChange. The
    /// cast throws if the value is not a dictionary.
    /// </summary>
    static D Inbox(string user = "user1") { return (D)Read("gameInbox/" + user); }
    static string Row(LeagueListItem r) { return r.placeText.text + " " + r.nameText.text + " " + r.scoreText.text; }
    /// <summary>
    /// Counts report lines printed since the constructor cleared the log. Split yields one more
    /// piece than there are matches.
    /// </summary>
    static int Reports() { return log.ToString().Split("League:: Report score").Length - 1; }

    [Fact]
    public void Joining_InvitationShowsOnce_DecliningGoesBack()
    {
        // Closing the invitation declines it. A second start must not offer it again.
        Start();
        Assert.Equal("menus: MainMenu, LeagueNoEnter", Menus());
        Do("click Close", "wait 1");
        Assert.Equal("menus: MainMenu", Menus());
        // No "League Init" line shows that declining never started the league.
        Assert.DoesNotContain("League Init", log.ToString());
        Start();
        Assert.Equal("menus: MainMenu", Menus());
    }

    [Fact]
    public void Joining_NameOfTwoLetters_AcceptingJoinsAndReportsTheScoreOnce()
    {
        Start();
        Do("click Enter", "wait 0.1");
        Assert.Equal("menus: MainMenu, LeagueEnterName", Menus());
        // The platform's name is "Uninitialized": no name.
        Assert.Equal("", GameObject.Find("NameField").GetComponent<InputField>().text);
        // One letter keeps OK hidden; the three-letter name shows it.
        Do("type NameField A");
        Assert.DoesNotContain("OK", Buttons());
        Do("type NameField Ann");
        Assert.EndsWith(", OK", Buttons());
        // The score held before joining is what the first report sends, floored: 12.7 becomes 12.
        ScoreManager.score = 12.7f;
        Do("click OK", "wait 0.5");
        Assert.Equal("menus: MainMenu, LeagueLoading", Menus());
        Assert.Equal("Ann", Storage.GetLeagueName());
        // No league yet: the first time reports the current score.
        Assert.Equal(new object[] { "Ann", 12L }, new[] { Inbox()["name"], Inbox()["score"] });
        // Once: a user record with no league, then none at all, reports nothing more.
        Db("users/user1", new D { { "name", "Ann" } });
        // Deleting the record also turns the panel into the no-internet one, since no league can
        // be found.
        Db("users/user1", null);
        Assert.Equal(1, Reports());
        Assert.Equal("menus: MainMenu, LeagueNoInternet", Menus());
    }

    [Fact]
    public void StatusPanels_LoadingNoInternetResults_AtTheMenusAnchor()
    {
        Join();
        LeagueUI ui = Menu<LeagueUI>();
        // A league id whose league data is not there yet leaves the no-internet panel showing.
        Db("users/user1", new D { { "leagueId", "L1" }, { "timestamp", Stamp(1) } });
        Assert.Equal("menus: MainMenu, LeagueNoInternet", Menus());
        // Once the league data arrives, the results panel replaces it.
        League(1, ("user1", "Ann", 40));
        Assert.Equal("menus: MainMenu, LeagueResults", Menus());
        Assert.Equal(ui.mainMenuPosition.position, ui.results.transform.position);
        Do("click Play");
        // After a death the same panel moves from the main menu's anchor to the lose menu's.
        Die(10);
        Assert.Equal("menus: LoseMenu, LeagueResults", Menus());
        Assert.Equal(ui.loseMenuPosition.position, ui.results.transform.position);
        // A later start joins with the stored name; with no user record it is an error.
        Db("users/user1", null);
        // With the record deleted, a new start shows the error panel, yet a death still reports
        // with the stored name.
        Start();
        Assert.Equal("menus: MainMenu, LeagueNoInternet", Menus());
        Do("click Play");
        Die(3);
        Assert.Equal(new object[] { "Ann", 3L }, new[] { Inbox()["name"], Inbox()["score"] });
    }

    [Fact]
    public void Standing_MiniListAroundPlayer_Indicator_DayAndTimeLeft()
    {
        Join();
        // Ann is fourth of five, so the mini list shows the rows around her: third, fourth and
        // fifth.
        League(1, ("u2", "Bob", 90), ("u3", "Cy", 70), ("u4", "Di", 50), ("user1", "Ann", 40), ("u5", "Eve", 10));
        LeagueDataUI data = Menu<LeagueDataUI>();
        Func<string> mini = () => string.Join(", ", data.miniLeagueList.Where(r => r.gameObject.activeSelf).Select(Row));
        Func<string> arrow = () => data.upIndicator.activeSelf ? "up" : data.downIndicator.activeSelf ? "down" : data.noChangeIndicator.activeSelf ? "same" : "";
        Assert.Equal("3 Di 50, 4 Ann 40, 5 Eve 10", mini());
        // Her first index, 3, is compared with index 1, a better place, so the arrow points down.
        Assert.Equal("down", arrow());
        // Her row is the middle one, highlighted yellow, and the indicator is set to its height.
        Assert.Equal(Color.yellow, data.miniLeagueList[1].nameText.color);
        Assert.Equal(data.miniLeagueList[1].transform.localPosition.y, data.indicatorRoot.localPosition.y);
        // At 80 she is second (index 1). The list shows places 1 to 3 with her in the middle, and
        // the arrow points up from index 3.
        Db("leagues/L1/user1/score", 80);
        Assert.Equal("1 Bob 90, 2 Ann 80, 3 Cy 70", mini());
        Assert.Equal("up", arrow());
        // Eve's change leaves Ann's index as it was, so the arrow shows no change.
        Db("leagues/L1/u5/score", 20);
        Assert.Equal("same", arrow());

        // The day number counts whole days from the game's fixed start date to the league's end
        // day, here one day from now.
        DateTime day = DateTimeOffset.FromUnixTimeMilliseconds(Stamp(1)).UtcDateTime;
        Assert.Equal("# " + (int)(day - new DateTime(2017, 7, 11)).TotalDays, Text("Day"));
        // The countdown runs to the last second of the stamp's day, less one day. With Stamp(1)
        // that is the time left until the end of today. The range allows for the time the test
        // takes.
        double left = (day.Date.AddSeconds(86399) - DateTime.UtcNow).TotalSeconds - 86400;
        Assert.InRange(TimeSpan.Parse(Text("TimeLeft")).TotalSeconds, left - 2, left + 1);
        // Blanking the text and waiting a little over a second shows that the countdown rewrites
        // it on its own.
        data.timeLeftText.text = "";
        Do("wait 1.1");
        Assert.NotEqual("", Text("TimeLeft"));
    }

    [Fact]
    public void Standing_MiniList_PlayerSecond_NearTheTopFromFirst()
    {
        Join();
        League(1, ("u2", "Bob", 90), ("u3", "Cy", 70), ("u4", "Di", 50), ("user1", "Ann", 40), ("u5", "Eve", 10));
        // Here every row is read, active or not, so the result also shows the list has exactly
        // three rows.
        Func<string> mini = () => string.Join(", ", Menu<LeagueDataUI>().miniLeagueList.Select(Row));
        Assert.Equal("3 Di 50, 4 Ann 40, 5 Eve 10", mini());
        // At 95 she is first. With no row above her, the list starts at place 1 with her on top.
        Db("leagues/L1/user1/score", 95);
        Assert.Equal("1 Ann 95, 2 Bob 90, 3 Cy 70", mini());
    }

    [Fact]
    public void ListMenu_EveryPlayerWithPrizeTiers_TabsSwitch_BackHides()
    {
        Join();
        League(1, ("u2", "Bob", 90), ("u3", "Cy", 70), ("u4", "Di", 50), ("user1", "Ann", 40), ("u5", "Eve", 10));
        Do("click LeagueList", "wait 0.1");
        Assert.Equal("menus: LeagueListMenu, LeagueResults", Menus());
        LeagueListUI list = Menu<LeagueListUI>();
        // Rows are read in screen order. A reward row gives coins/medals, and a player row gives
        // place, name and score.
        string rows = string.Join(", ", list.listRoot.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t =>
            t.GetComponent<RewardListItem>() is RewardListItem r ? r.cointText.text + "/" + r.medalsText.text : Row(t.GetComponent<LeagueListItem>())));
        // The order puts the 2000-coin, 2-medal tier above places 1 to 3 and the 500-coin, 1-medal
        // tier above places 4 and 5.
        Assert.Equal("2000/2, 1 Bob 90, 2 Cy 70, 3 Di 50, 500/1, 4 Ann 40, 5 Eve 10", rows);
        Assert.Equal("0", list.medalDisplay.text);
        LeagueUI ui = Menu<LeagueUI>();
        Do("click GlobalTabButton");
        // The tabs are exclusive: the global tab hides the daily one, and the daily tab hides the
        // global one.
        Assert.Equal((false, true), (ui.dailyTab.activeSelf, ui.globalTab.activeSelf));
        Do("click DailyTabButton");
        Assert.Equal((true, false), (ui.dailyTab.activeSelf, ui.globalTab.activeSelf));
        Do("click Back");
        Assert.Equal("menus: MainMenu, LeagueResults", Menus());
    }

    [Fact]
    public void Reporting_AtDeath_TheFlooredScoreWhenItBeatsTheSessionsBest()
    {
        Join();
        League(1, ("user1", "Ann", 0), ("u2", "Bob", 90));
        Do("click Play");
        // 46.7 is floored to 46, and the stamp must fall within the last minute.
        Die(46.7f);
        D inbox = Inbox();
        Assert.Equal(46L, inbox["score"]);
        Assert.Equal("Ann", inbox["name"]);
        Assert.InRange((long)inbox["timestamp"], Stamp(0) - 60000, Stamp(0));
        Assert.False(inbox.ContainsKey("nameChange"));
        // A later 5 does not beat the session's best of 46, so nothing is written and the stamp
        // stays the same.
        Do("click Restart");
        Die(5);
        Assert.Equal(inbox["timestamp"], Inbox()["timestamp"]);
    }

    [Fact]
    public void Reporting_NotInTowns3And4()
    {
        Join();
        League(1, ("user1", "Ann", 0));
        // A death in town 3 or 4 sends no report.
        foreach (int town in new[] { 3, 4 }) {
            Storage.SetCurTownInd(town);
            Do("click Play");
            Die(20);
            Do("click Restart");
        }
        // Only the first-time report at joining.
        Assert.Equal(1, Reports());
    }

    [Fact]
    public void Reporting_OverdueLeague_ZeroOnceFromEach_ThenEveryScore()
    {
        Join();
        int before = Reports();
        // Stamped two days back, the league is overdue when it arrives.
        League(-2, ("user1", "Ann", 40));
        Do("wait 3");
        // League at the user record (forced) and LeagueDataUI when its countdown runs out.
        Assert.Equal(2, Reports() - before);
        // From then on every death reports, even a lower score: 5 and then 3 leave 3 in the inbox.
        Do("click Play");
        Die(5);
        Do("click Restart");
        Die(3);
        Assert.Equal(3L, Inbox()["score"]);
    }

    [Fact]
    public void Reporting_LeagueStampedEarlierToday_NotOld()
    {
        Join();
        int before = Reports();
        // Midnight UTC today is earlier than now but on the same day, so the league must still
        // count as current.
        long midnight = new DateTimeOffset(DateTime.UtcNow.Date).ToUnixTimeMilliseconds();
        Db("users/user1", new D { { "leagueId", "L1" }, { "timestamp", midnight } });
        // Adding a name changes users/user1, so its listener sees the record a second time.
        Db("users/user1/name", "Ann");
        Do("wait 1.1");
        Assert.DoesNotContain("League is Old", log.ToString());
        Assert.Equal(before, Reports());
    }

    [Fact]
    public void Global_Top100BySum_MedalsOnFirstThree_PlayerHighlighted_OwnPlace()
    {
        Join();
        // 101 players g0 to g100 with sums 0 to 200, plus Ann at 101 with a stored place of 51.
        D top = Enumerable.Range(0, 101).ToDictionary(i => "g" + i, i => (object)new D { { "name", "P" + i }, { "sum", 2 * i } });
        top["user1"] = new D { { "name", "Ann" }, { "sum", 101 }, { "place", 51 } };
        Db("globalLeague", top);
        GlobalListUI g = Menu<GlobalListUI>();
        LeagueListItem[] rows = g.listRoot.Cast<Transform>().Select(t => t.GetComponent<LeagueListItem>()).ToArray();
        // The top 100 of 102 by sum, so P1 and P0 fall off. Ann's 101 lands between P51 (102) and
        // P50 (100), at index 50.
        Assert.Equal(100, rows.Length);
        Assert.Equal(new[] { "1 P100 200", "2 P99 198", "51 Ann 101", "100 P2 4" }, new[] { 0, 1, 50, 99 }.Select(i => Row(rows[i])));
        // Across all rows exactly three medal objects are active, with indices 0, 1 and 2 within
        // their rows.
        Assert.Equal(new[] { 0, 1, 2 }, rows.SelectMany(r => r.medals.Select((m, i) => (m, i))).Where(p => p.m.activeSelf).Select(p => p.i));
        Assert.Equal(Color.yellow, rows[50].nameText.color);
        Assert.Equal("Ann 101 51", g.nameText.text + " " + g.scoreText.text + " " + g.placeText.text);
    }

    static D Reward(int coins, int medals, int place, int days)
    {
        return new D { { "coins", coins }, { "medals", medals }, { "place", place }, { "timestamp", Stamp(days) } };
    }

    [Fact]
    public void Rewards_EachOnceEver_PopUpNowOrAtTheNextLoseMenu()
    {
        Join();
        // No local cache yet: old rewards are only marked seen, the newest shows.
        Db("reward/user1", new D { { "old", Reward(100, 1, 5, -10) }, { "new", Reward(200, 2, 1, 0) } });
        Assert.Contains("LeagueReward", Menus());
        // Only the newest reward is granted, 200 coins and 2 medals; the ten-day-old one adds
        // nothing.
        Assert.Equal((200, 2), (Balance(), AchvManager.Instance.GetCount(AchvType.MedalsCount)));
        Assert.Equal("200 2 1", Text("RewardCoins") + " " + Text("RewardMedals") + " " + Text("RewardPlace"));
        Assert.Equal("2", Menu<LeagueListUI>().medalDisplay.text);
        // From the garage it goes back to the main menu first.
        Do("click Close", "click Garage");
        // A reward that comes in while the garage is open brings the main menu back beneath its
        // pop-up.
        Db("reward/user1/r2", Reward(300, 0, 7, 0));
        Assert.Equal("menus: MainMenu, LeagueLoading, LeagueReward", Menus());
        Do("click Close", "click Play");
        Db("reward/user1/r3", Reward(50, 0, 9, 0));
        // During a run the reward is granted at once (200 + 300 + 50 = 550), but its pop-up waits
        // for the lose menu.
        Assert.Equal(550, Balance());
        Assert.DoesNotContain("LeagueReward", Menus());
        Die(5);
        Assert.Equal("menus: LoseMenu, LeagueLoading, LeagueReward", Menus());
        Assert.Equal("50", Text("RewardCoins"));
        int now = Balance();
        // A new start grants nothing again: the balance stays and no pop-up shows.
        Start();
        Do("wait 1");
        Assert.Equal(now, Balance());
        Assert.DoesNotContain("LeagueReward", Menus());
    }

    [Fact]
    public void ChangeName_SentWithTheNextReport_Relogin_ANewUser()
    {
        Join();
        League(1, ("user1", "Ann", 40));
        Do("click Play");
        Die(30);
        // The rename is made from the league list and stored at once.
        Do("click LeagueList", "wait 0.1", "type NewName Zed", "click ChangeName", "wait 0.1");
        Assert.Equal("Zed", Storage.GetLeagueName());
        Do("click Restart");
        // A death at 2, lower than the earlier 30, is still written, with the new name and the
        // nameChange flag.
        Die(2);
        Assert.Equal(new object[] { "Zed", 2L, true }, new[] { Inbox()["name"], Inbox()["score"], Inbox()["nameChange"] });
        // Relogin signs in anew as user2, the next id after the counter reset. Later reports go to
        // user2's inbox.
        EngineLoop.Run(() => LeagueManager.Instance.Relogin());
        Assert.Contains("signed in anonymously as user2", log.ToString());
        Do("click Restart");
        Die(1);
        Assert.Equal(1L, Inbox("user2")["score"]);
    }

    [Fact]
    public void Relogin_FromTheListMenu_TheOldUsersWritesChangeNothing()
    {
        Join();
        League(1, ("user1", "Ann", 40));
        Do("click LeagueList", "wait 0.1", "click Relogin", "wait 0.1");
        Assert.Contains("signed in anonymously as user2", log.ToString());
        // After relogin only user2's records count. Its global entry shows, and user1's entry and
        // reward are ignored.
        Db("globalLeague/user2", new D { { "name", "Ann" }, { "sum", 5 }, { "place", 99 } });
        Db("globalLeague/user1", new D { { "name", "Ann" }, { "sum", 300 }, { "place", 2 } });
        Db("reward/user1", new D { { "r1", Reward(100, 1, 1, 0) } });
        GlobalListUI g = Menu<GlobalListUI>();
        Assert.Equal("5 99", g.scoreText.text + " " + g.placeText.text);
        // user1's 100-coin reward is not granted, so the balance stays 0.
        Assert.Equal(0, Balance());
    }

    [Fact]
    public void LeagueTestScene_ShowsUserLeagueAndRewards_PlayWrites_ReloginSignsInAnew()
    {
        Join();
        League(1, ("user1", "Ann", 40), ("u2", "Bob", 90));
        Db("reward/user1", new D { { "r1", Reward(5, 0, 9, -30) } });
        // The league test scene is scene 2; the Back button returns to scene 1.
        Do("click LeagueList", "wait 0.1", "click LeagueTest", "wait 0.1");
        Assert.Equal(2, EngineLoop.CurrentScene);
        Assert.Equal("menus: NamePanel", Menus());
        // LeagueData lists each player as name: score, highest first, with an arrow before the
        // signed-in player.
        Assert.Equal(new[] { "user1", "L1", "Bob: 90\n-->Ann: 40\n" }, new[] { Text("UserId"), Text("LeagueId"), Text("LeagueData") });
        // Reward data is shown as the raw JSON of the user's rewards.
        Assert.Equal(JsonConvert.SerializeObject(Read("reward/user1")), Text("RewardData"));
        Do("type NameInput Tess", "click OK", "click Play");
        Assert.Equal("menus: ", Menus());
        // Play there reports the typed name together with the score the scene displays.
        Assert.Equal(new object[] { "Tess", long.Parse(Text("GameScore")) }, new[] { Inbox()["name"], Inbox()["score"] });
        Assert.Equal("Tess", Text("UserName"));
        // Relogin in that scene shows user2 and asks for a name again.
        Do("click Relogin", "wait 0.1");
        Assert.Equal("user2", Text("UserId"));
        Assert.Equal("menus: NamePanel", Menus());
        Do("click Back", "wait 0.1");
        Assert.Equal(1, EngineLoop.CurrentScene);
    }
}
