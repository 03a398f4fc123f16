/*
 * Drives the game with scripted input strings and frame stepping to check the town menu, each
 * town's road, mission rewards, the wrong-way and two-way town rules, the high score post, pickups
 * and weather. Small helpers look up scene objects by name or component, step frames until a
 * condition holds, and chain input scripts into opening a town, starting a run or losing one. Play
 * turns traffic off so a run can reach distant pieces, and Lose turns it back on to end the run.
 */
using System.Collections.Generic;
using System.Linq;
using GameStart;
using MySoomla.Store;
using UnityEngine;
using Xunit;

/// <summary>Towns, the wrong-way and two-way towns, missions, pickups and weather, from the start.</summary>
public class TownPlayTests : StartTest
{
    /// <summary>
    /// Filters by exact name, so clone names must include the "(Clone)" suffix, and every match is
    /// returned.
    /// </summary>
    static IEnumerable<GameObject> All(string name) { return EngineLoop.SceneObjects().Where(go => go.name == name); }
    /// <summary>
    /// GetComponent returns the first T on each object, so one object adds at most one component;
    /// objects without one are skipped.
    /// </summary>
    static IEnumerable<T> Each<T>() where T : Component { return EngineLoop.SceneObjects().Select(go => go.GetComponent<T>()).Where(c => c != null); }
    /// <summary>
    /// activeSelf reads only the object's own flag, not whether its parents are active.
    /// </summary>
    static bool On(string name) { return Find(name).activeSelf; }
    /// <summary>
    /// Iterating a Transform yields only its direct children; the children of every same-named
    /// parent are joined into one list.
    /// </summary>
    static List<Transform> Kids(string name) { return All(name).SelectMany(p => p.transform.Cast<Transform>()).ToList(); }
    /// <summary>
    /// Road pieces are the children of Blocks: index 0 is the base piece, and later indexes follow
    /// along x, as the road test checks.
    /// </summary>
    static List<Transform> Pieces() { return Kids("Blocks"); }
    /// <summary>
    /// eulerAngles come back in the range 0 to 360, which is why expected angles such as a yaw of
    /// 270 are written in that range.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) { Assert.True(Vector3.Distance(want, got) < 0.1f, got + " is not " + want); }

    /// <summary>Runs frames, a fiftieth of a second at a time, until the condition holds or seconds pass; returns what was printed.</summary>
    static string Until(System.Func<bool> done, float seconds = 12) { return Printed(() => Until(done, seconds, 0.02f)); }

    /// <summary>
    /// Does not assert on timeout, so a run that falls short shows up as a failure in a later
    /// check.
    /// </summary>
    static void Drive(float x, float seconds = 12) { Until(() => PlayerX > x, seconds); }
    /// <summary>
    /// Ends with a touch at 540 900, the same point Swipe touches after releasing.
    /// </summary>
    static void Go() { Do("click StandardControls", "click Close", "touch 540 900"); }

    /// <summary>A run in the current town with the lanes' traffic off.</summary>
    static void Play()
    {
        Do("click Play");
        Go();
        Traffic(false);
    }
    /// <summary>
    /// A left swipe moves the player toward positive z, as the pickup test's loop up to z 4 and the
    /// two-way check at z 8 rely on.
    /// </summary>
    static void Swipe(bool left) { Do("drag " + (left ? 180 : 900) + " 900", "wait 0.4", "release", "touch 540 900"); }

    static void Town(int pages, string button = "PlayTown")
    {
        // Builds one script: open Town, scroll pages times, wait 2 s for the Play buttons to
        // reappear after scrolling, then click the button; Town(3, ...) opens the town with index
        // 3.
        Do(new[] { "click Town", "wait 0.1" }.Concat(Enumerable.Repeat("click ScrollRight", pages)).Concat(new[] { "wait 2", "click " + button }).ToArray());
    }

    /// <summary>The traffic back until the player hits it; the lose menu.</summary>
    static void Lose()
    {
        // Traffic is needed for Crash to end the run, then NoThanks declines the continue offer
        // once the lose menu has appeared after 1.6 s.
        Traffic(true);
        Crash();
        Do("wait 1.6", "click NoThanks", "wait 0.1");
    }

    [Fact]
    public void TownMenu_PagePerTown_PlayHiddenWhileScrolling_DoneOfTotal_PlayStartsThere()
    {
        // Town 1 starts with two missions done, so its page reads 2 / 9 while town 0 reads 0 / 7.
        Storage.SetCurMissionInTown(1, 2);
        StartGame();
        // These references are taken before switching town; afterwards Unity's overloaded == makes
        // the destroyed objects compare equal to null.
        GameObject car = Player, road = Pieces()[0].gameObject;
        List<Transform> cars = Kids("Cars");
        string shown = Do("click Town", "wait 0.1", "screen");
        Assert.All(TrafficAssets.GetTowns(), t => Assert.Contains("TownName: " + t.Description + "\n", shown));
        Assert.Contains("MissionCount: 0 / 7\n", shown);
        // Right after ScrollRight the Play button is missing from the screen dump; it shows up
        // after 0.4 s.
        Assert.DoesNotContain("PlayTown", Do("click ScrollRight", "screen"));
        shown = Do("wait 0.4", "screen");
        Assert.Contains(", PlayTown,", shown);
        Assert.Contains("MissionCount: 2 / 9\n", shown);
        string text = Do("click PlayTown", "wait 0.1", "screen");
        Assert.Contains("TownIndex: 1\n", text);
        Assert.Contains("menus: HowToPlay", text);
        // The old player, road and cars are destroyed, the road is rebuilt from town 1's base
        // piece, and new cars exist.
        Assert.True(car == null && road == null && cars.Count > 0 && cars.All(c => c == null));
        Assert.Equal("WhiteBase(Clone)", Pieces()[0].name);
        Assert.NotEmpty(Kids("Cars"));
    }

    [Fact]
    public void TownMenu_EachOpenStartsOnTheCurrentTown_ShowsItsCount()
    {
        ToMainMenu();
        // Scrolls away and goes back without playing, so the next open must still start on town 0.
        Do("click Town", "wait 0.1", "click ScrollRight", "wait 0.4", "click Back");
        Play();
        // Reaching town 0's first mission makes the menu later read 1 / 7.
        Until(() => Storage.GetCurMissionInTown(0) == 1);
        Lose();
        Assert.Contains("MissionCount: 1 / 7\n", Do("click Town", "wait 0.1", "screen"));
    }

    [Fact]
    public void Road_TownsPieces_MissionsAtPlaceIndex_BillboardsShowCurrent()
    {
        ToMainMenu();
        Town(2);
        Go();
        Traffic(false);
        // Up to 30 s to reach x 210, far enough that more than eight pieces exist.
        Drive(210, 30);
        List<Transform> pieces = Pieces();
        Assert.True(pieces.Count > 8);
        Assert.Equal("YellowBase(Clone)", pieces[0].name);
        // Each piece sits exactly PieceLength past the previous one; indexes 1, 5 and 9 are
        // YellowMission0, 1 and 2 (i / 4), and the rest are YellowRoad0 or YellowRoad1.
        for (int i = 1; i < pieces.Count; i++) {
            Assert.Equal(pieces[i - 1].position.x + Scenes.PieceLength, pieces[i].position.x);
            Assert.Matches(i % 4 == 1 ? "^YellowMission" + i / 4 + @"\(" : @"^YellowRoad[01]\(", pieces[i].name);
        }
        // Two missions are passed, so the current one is 2 and every billboard shows point 3 with
        // a reward of 150.
        Assert.Equal(2, Storage.GetCurMissionInTown(2));
        Assert.All(Each<Bilboard>(), b => Assert.Equal("Drive to mission point 3 150", b.missionText.text + " " + b.rewardText.text));
    }

    [Fact]
    public void Mission_PaysPopsShowsNextCounts_NextRunTriggerOff()
    {
        ToMainMenu();
        Play();
        // Piece 1 carries the first mission trigger; the wait ends when that trigger's object
        // turns inactive.
        MissionCompleteTrigger trigger = Pieces()[1].GetComponentInChildren<MissionCompleteTrigger>();
        int coins = Balance();
        Until(() => !trigger.gameObject.activeSelf);
        // The first mission pays 50, and the billboards move on to point 2 with a reward of 100.
        Assert.Equal(coins + 50, Balance());
        Assert.Equal(new[] { "Activ" }, trigger.anim.triggers);
        Assert.All(Each<Bilboard>(), b => Assert.Equal("Drive to mission point 2 100", b.missionText.text + " " + b.rewardText.text));
        Assert.Equal(1, AchvManager.Instance.GetCount(AchvType.Missions));
        Lose();
        Assert.Contains("MissionCount: 1 / 7\n", Do("click Town", "wait 0.1", "screen"));
        Do("click PlayTown", "wait 0.1");
        // The true argument lets GetComponentInChildren find the inactive trigger; with mission 0
        // already done, the replayed town keeps it off.
        Assert.False(Pieces()[1].GetComponentInChildren<MissionCompleteTrigger>(true).gameObject.activeSelf);
    }

    [Fact]
    public void WrongWay_OncomingCarsTalkOnceRemoved_Camera_EveryFifth_TownRules()
    {
        // From a fresh launch, consent, Enter and name entry lead to the main menu.
        Do("wait 2", "click Consent", "wait 2", "click Enter", "wait 0.1", "type NameField Ann", "click OK", "wait 0.5");
        Town(3, "PlayWrongTurn");
        // The wrong-way town disables the three lanes and the double stall, and keeps the single
        // stall and the talk trigger.
        Assert.All(new[] { "Lane0", "Lane1", "Lane2", "CarStallDouble" }, n => Assert.False(On(n)));
        Assert.True(On("CarStall") && On("TalkTrigger"));
        Go();
        Do("wait 2");
        // Pitch 30 and yaw 270 here, against pitch 35 and yaw 0 in the two-way town.
        Near(new Vector3(30, 270, 0), Find("Main Camera").transform.rotation.eulerAngles);
        var seen = new HashSet<CarStateMachine>();
        // Gathers wrong-way cars every frame until the player dies; the set keeps their references
        // so the later check can see them destroyed.
        string text = Until(() => { seen.UnionWith(Each<CarStateMachine>().Where(c => c.isWrongWayCar)); return Dead; });
        // The repeating piece first appears at index 5.
        Assert.Equal(5, Pieces().FindIndex(p => p.name == "WrongRepeat(Clone)"));
        // Wrong-way cars use only the lanes at z -4, 0 and 4.
        Assert.All(seen, c => Assert.Contains(System.MathF.Round(c.transform.position.z), new[] { -4f, 0f, 4f }));
        // Those past the talk trigger and not in the crash said one phrase.
        float talk = Find("TalkTrigger").transform.position.x;
        // The null check drops cars already destroyed; an x below the trigger means the car passed
        // it.
        var passed = seen.Where(c => c != null && c.transform.position.x < talk && !(c.currentState is CollisionState)).ToList();
        Assert.NotEmpty(passed);
        Assert.All(passed, c => Assert.Equal(new[] { "Activ" }, c.GetComponent<CarSpeech>().canvas.GetComponent<Animator>().triggers));
        float score = ScoreManager.score;
        int coins = Balance();
        text += Do("release", "wait 1.6", "screen");
        // Past a normal town's 50 points for a continue, not this town's 170.
        Assert.InRange(score, 51, 170);
        Assert.Contains("menus: LoseMenu, LeagueLoading\n", text);
        // The run pays 15% of the score rounded down; for example, a score of 120 pays 18.
        Assert.Equal(coins + Mathf.FloorToInt(score * 0.15f), Balance());
        // Exactly one score post, to this town's leaderboard, and no league report in the screen
        // text.
        Assert.EndsWith(" on leaderboard YOUR_LEADERBOARD_ID_TOWN_3", Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Social: score")));
        Assert.DoesNotContain("League:: Report score", text);
        Do("wait 10");
        // Ten seconds later, at least one of the seen cars has been destroyed.
        Assert.Contains(seen, c => c == null);
    }

    [Fact]
    public void TwoWay_Lanes_FourForPlayer_EveryThird_Camera_TapText_NoHighScore()
    {
        // A stored best of 100 places a post and a marker in the normal town; the two-way town
        // shows neither.
        Storage.isNewHighScore(100);
        StartGame();
        Town(4, "PlayTwoWay");
        Assert.All(new[] { "Lane0", "Lane1", "Lane2", "CarStall", "TalkTrigger", "HighScorePost" }, n => Assert.False(On(n)));
        Assert.True(On("DoubleLane0") && On("DoubleLane1") && On("CarStallDouble"));
        Assert.Empty(All("HighScoreMarker(Clone)"));
        Go();
        for (int i = 0; i < 4; i++)
            Swipe(true);
        // Four left swipes leave the player at z 8.
        Assert.Equal(8, Player.transform.position.z);
        Assert.Equal(3, Pieces().FindIndex(p => p.name == "DoubleRepeat(Clone)"));
        Near(new Vector3(35, 0, 0), Find("Main Camera").transform.rotation.eulerAngles);
        Until(() => Each<CarStateMachine>().Any(c => c.isWrongWayCar));
        // Here wrong-way cars use only the lanes at z 4 and 8.
        Assert.All(Each<CarStateMachine>().Where(c => c.isWrongWayCar), c => Assert.Contains(System.MathF.Round(c.transform.position.z), new[] { 4f, 8f }));
        Restart();
        Do("wait 5");
        // After a restart, TapToStart sits at y -300.
        Assert.Equal(-300, ((RectTransform)Find("TapToStart").transform).anchoredPosition.y);
    }

    [Fact]
    public void HighScore_PostAndMarkerAtBest_PassingSpeaksOnce()
    {
        Storage.isNewHighScore(100);
        StartGame();
        Play();
        // The post stands one unit past the best score along x, and a marker stands at the best,
        // 100.
        Assert.Equal(new Vector3(101, 0, 0), Find("HighScorePost").transform.position);
        Assert.Contains(All("HighScoreMarker(Clone)"), m => m.transform.position.x == 100);
        PlayerSpeech speech = Player.GetComponentInChildren<PlayerSpeech>();
        Assert.False(speech.canvas.activeSelf);
        // Driving to 106, past the post, turns the speech canvas on once, with text and a single
        // Activ trigger.
        Drive(106, 20);
        Assert.True(speech.canvas.activeSelf);
        Assert.NotEmpty(speech.text.text);
        Assert.Equal(new[] { "Activ" }, speech.canvas.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void HighScore_AFreshRunRemovesTheLastRunsMarker()
    {
        ToMainMenu();
        Play();
        Lose();
        Do("click Restart", "wait 0.1");
        // One marker after a restart, so the last run's marker is removed rather than stacked.
        Assert.Single(All("HighScoreMarker(Clone)"));
    }

    [Fact]
    public void Pickups_Coins_Car_SecretByChanceWhileNotOwned_OneRow_BlockSteps()
    {
        ToMainMenu();
        Transform block = Pieces()[0].Find("MovingBlock");
        float z = block.position.z;
        Play();
        Drive(42);
        // By x 42 the block has moved, using its Slow or Fast settings.
        Assert.NotEqual(z, block.position.z);
        Assert.Contains(block.GetComponent<BlockMove>().curSettings, new[] { "Slow", "Fast" });
        // Each CoinRows group keeps exactly one row active.
        Assert.All(All("CoinRows"), r => Assert.Single(r.transform.Cast<Transform>(), t => t.gameObject.activeSelf));

        Transform row = Pieces().First(p => p.name.StartsWith("GreenRoad0")).Find("CoinRows").Cast<Transform>().First(t => t.gameObject.activeSelf);
        // Steers into the active row's lane unless it lies at z 0.
        if (row.position.z != 0)
            Swipe(row.position.z > 0);
        CoinsDisplay display = Find("CoinsDisplay").GetComponent<CoinsDisplay>();
        int coins = Balance();
        Until(() => Balance() != coins);
        // A row pays 10 coins, updates the display text, scales it above 1, and plays "coin" on
        // source 0.
        Assert.Equal(coins + 10, Balance());
        Assert.Equal(Balance().ToString(), display.textDisplay.text);
        Assert.True(display.transform.localScale.x > 1);
        Assert.Equal("coin", Source(0).oneShots.Last().name);
        Assert.Equal(new[] { "Activ" }, row.GetChild(0).GetComponent<Animator>().triggers);

        // Swipes left until z reaches 4, the lane the following car pickup wait depends on.
        for (z = Player.transform.position.z; z < 4; z += 4)
            Swipe(true);
        int cars = Balance("Car_orange_id"), sounds = 0;
        // The sound count is sampled each frame until the car balance changes, so exactly one new
        // one-shot comes with the pickup.
        Until(() => { if (Balance("Car_orange_id") != cars) return true; sounds = Source(0).oneShots.Count; return false; });
        Assert.Equal(cars + 1, Balance("Car_orange_id"));
        Assert.Equal(sounds + 1, Source(0).oneShots.Count);

        GameObject piece = Find("Road").GetComponent<TownManager>().towns[0].roadPrefabs[1];
        System.Func<int> secrets = () => {
            var made = new List<GameObject>();
            // Instantiates 100 copies of town 0's second road prefab inside the engine loop, waits
            // one step, then counts the active secret cars.
            EngineLoop.Run(() => made.AddRange(Enumerable.Range(0, 100).Select(i => Object.Instantiate(piece))));
            Do("wait 0.02");
            return made.Count(p => p.transform.Find("Secret/SecretCar").gameObject.activeSelf);
        };
        // Without hammer_id, chance activates 12 to 40 of 100; once it is owned, none.
        Assert.InRange(secrets(), 12, 40);
        EngineLoop.Run(() => StoreInventory.GiveItem("hammer_id", 1));
        Assert.Equal(0, secrets());
    }

    [Fact]
    public void Weather_RainFlashesThunders_GarageStopsIt_SoundsEachRun()
    {
        // Town 6's base piece has rain, and source 3 plays the rain clip.
        Storage.SetCurTownInd(6);
        StartGame();
        AudioSource weather = Source(3);
        GameObject rain = Pieces()[0].Find("Rain").gameObject;
        Assert.True(weather.clip.name == "rain" && weather.isPlaying && !weather.mute);
        Light light = rain.GetComponentInChildren<Light>();
        // Before the first flash: the light keeps its intensity.
        Do("click Garage", "wait 0.1");
        Assert.True(!rain.activeSelf && weather.mute && light.intensity == 1);

        Do("click Back");
        Play();
        Lose();
        Do("click Restart", "wait 0.1");
        // A restart unmutes the weather sound that the garage muted.
        Assert.False(weather.mute);
        Traffic(false);
        light = Pieces()[0].Find("Rain").GetComponentInChildren<Light>();
        float bright = 0;
        // Keeps the peak light intensity across frames until a "grom" one-shot has played and a
        // flash has reached 3.
        Until(() => { bright = Mathf.Max(bright, light.intensity); return Source(0).oneShots.Any(c => c.name == "grom") && bright >= 3; });
        // The peak flash is exactly 3, compared to zero decimal places.
        Assert.Equal(3, bright, 0);
    }
}
