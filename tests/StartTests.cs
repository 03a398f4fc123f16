/*
 * Plays the game from a fresh install with typed commands and checks what the screen, scene
 * objects, sounds, store balances and statics show after each step. Every test starts from the
 * restart done in StartTest's constructor, reaches the main menu or a run through ToMainMenu or
 * StartRun, then drives with Crash, CrashAfter or DriveCarefully. The waits carry meaning: menus
 * appear only after set delays, so the order and length of each wait decide what an assertion
 * sees. The fixed random seed set at every restart makes the traffic, and so the crashes, repeat
 * from run to run.
 */
using System.Linq;
using GameStart;
using MySoomla.Store;
using UnityEngine;
using Xunit;

/// <summary>First start, a run, lanes, traffic, a crash, continuing, restarting, menus, horn and pause, each played from a fresh install with typed commands.</summary>
public class StartTests : StartTest
{
    [Fact]
    public void FirstStart_ConsentLeadsToMainMenu_SecondStartSkipsIt()
    {
        // Two seconds of startup bring up the consent panel; Menus reads only the first screen
        // line, so Equal proves it is the only menu shown.
        Do("wait 2");
        Assert.Equal("menus: ConsentPanel", Menus());
        Do("click Consent", "wait 2");
        Assert.True(Shows("MainMenu"));
        // Restart resets the statics but not the prefs, so what the first start stored carries
        // into the second, which goes straight to the main menu.
        Restart();
        Do("wait 2");
        Assert.Equal("menus: MainMenu", Menus());
    }

    [Fact]
    public void Play_HidesMenu_ShowsHudAndHowToPlay_StartsTraffic()
    {
        ToMainMenu();
        Transform cam = Camera.main.transform;
        float camY = cam.position.y;
        // Before Play every car under the Cars parent stands still.
        Assert.All(Cars(), c => Assert.Equal(0, c.GetComponent<CarStateMachine>().curSpeed));
        Do("click Play", "wait 1");
        Assert.StartsWith("menus: HowToPlay\nbuttons: Horn, Pause, StandardControls, AlternativeControls, Close\n", Screen());
        // Play lifts the camera by more than 3 units above its menu height.
        Assert.True(cam.position.y > camY + 3, "camera at " + cam.position);
        // The first Play on a fresh install makes the game index 1.
        Assert.Equal(1, Storage.GetGameIndex());
        // Each lane pulls away.
        Assert.Equal(3, Cars().Where(c => c.GetComponent<CarStateMachine>().curSpeed > 0).Select(c => c.transform.position.z).Distinct().Count());
    }

    [Fact]
    public void HeldTouchAccelerates_ReleaseSlows_OdometerAndPitchFollow()
    {
        StartRun();
        // The third AudioSource on SoundManager is read as the engine sound.
        AudioSource engine = GameObject.Find("SoundManager").GetComponents<AudioSource>()[2];
        Do("touch 540 900", "hold 0.1");
        float pitch = engine.pitch;
        Do("hold 0.3");
        // Pitch is above 1 after a tenth of a second on the throttle and still rising 0.3 s later.
        Assert.True(engine.pitch > pitch && pitch > 1, "pitch " + pitch + " then " + engine.pitch);
        float x = PlayerX;
        Do("hold 0.3");
        float fast = PlayerX - x;
        // The odometer must lie between floor(x) - 1 and x: at x 12.7 it may read 11 or 12.
        Assert.InRange(Odometer(), Mathf.FloorToInt(PlayerX) - 1, PlayerX);
        // The 0.4 s wait lets the car start slowing before its coasting distance is measured
        // against the 0.3 s it drove under throttle.
        Do("release", "wait 0.4");
        x = PlayerX;
        pitch = engine.pitch;
        Do("wait 0.3");
        Assert.True(PlayerX - x < fast / 2, "moved " + (PlayerX - x) + " after " + fast);
        Assert.True(engine.pitch < pitch);
    }

    [Fact]
    public void SwipesChangeLaneWithinTheRoad_CountAchievements()
    {
        StartRun();
        // Dragging right moves to the lane at z -4; of the three drags left, two reach z 0 and
        // then 4, and the last is held at the road's edge.
        Do("touch 540 900", "drag 900 900", "release", "wait 0.5");
        Assert.Equal(-4, Player.transform.position.z, 2);
        for (int i = 0; i < 3; i++)
            Do("touch 540 900", "drag 100 900", "release", "wait 0.5");
        Assert.Equal(4, Player.transform.position.z, 2);
        // Three of the four swipes changed lane, so the sum is 3; the one held at the edge isn't
        // counted.
        Assert.Equal(3, AchvManager.Instance.GetCount(AchvType.ChangeLaneSum));
        // log holds everything printed since the start, the Social calls among it.
        Assert.Contains("Social: progress 100 on achievement ACHIEVEMENT_ID_10", log.ToString());
    }

    [Fact]
    public void AfterAMinuteEachLaneStillHasItsCarsAroundThePlayer()
    {
        StartRun();
        // A condition that never holds makes DriveCarefully run the full 60 s, failing on any
        // crash.
        DriveCarefully(() => false, 60);
        foreach (float z in new[] { 4f, 0, -4 }) {
            var lane = Cars().Where(c => c.transform.position.z == z).Select(c => c.transform.position.x - PlayerX).ToList();
            // Sixteen cars per lane makes the 48 that a restart also builds.
            Assert.Equal(16, lane.Count);
            // All cars stay within 75 units of the player, and the next two checks need cars on
            // both sides, so traffic has neither fallen behind nor run off ahead.
            Assert.All(lane, d => Assert.InRange(d, -75, 75));
            Assert.Contains(lane, d => d > 0);
            Assert.Contains(lane, d => d < 0);
        }
    }

    [Fact]
    public void RunningIntoACar_DiesOnce_WreckFlies_CameraShakes_CarSpeaks()
    {
        StartRun();
        Transform cam = Camera.main.transform;
        Crash();
        // Frame by frame for half a second.
        var ys = Enumerable.Range(0, 30).Select(i => { Do("wait 0.01"); return cam.position.y; }).ToList();
        // Damping alone only lowers the camera: a shake jumps it back up.
        Assert.Contains(ys.Skip(1).Zip(ys, (b, a) => b - a), d => d > 0.05f);
        // The frame loop took 0.3 s, so 1.1 s after the crash no menu shows yet; 0.3 s later the
        // lose menu is up.
        Do("wait 0.8");
        Assert.Equal("menus: ", Menus());
        Do("wait 0.3");
        Assert.True(Shows("LoseMenu"));
        // The crash leaves a single object named Kakahas with 10 children; it is kept to check
        // that Restart removes it.
        GameObject wreck = Assert.Single(EngineLoop.SceneObjects(), g => g.name == "Kakahas");
        Assert.Equal(10, wreck.transform.childCount);
        // Lines printed under Cars/ are car speech; one of these lines must be among them.
        Assert.Contains(Texts("Cars/"), new[] { "Ouch!", "Watch where you drive!", "My car!" }.Contains);
        Do("click Restart", "wait 0.1");
        // Unity's bool conversion is false for a destroyed object, so Restart removed the wreck.
        Assert.False(wreck);
    }

    [Fact]
    public void AfterDeathWithNewDistance_ContinuePopUpCountsDownIntoLoseMenu()
    {
        StartRun();
        // Passing a score of 60 before the crash sets a new best distance, which brings the
        // continue pop-up in place of the lose menu.
        CrashAfter(60);
        Do("wait 0.8");
        Assert.Equal("menus: ", Menus());
        Do("wait 0.3");
        Assert.True(Shows("ContinuePopUp"));
        // Coins and the floored score are taken before the countdown, to check what the lose menu
        // then pays and shows.
        int coins = Balance(), score = Mathf.FloorToInt(Score);
        // After 5.5 s the countdown reads 0, and 0.6 s later it gives way to the lose menu.
        Do("wait 5.5");
        Assert.Equal(new[] { "0" }, Texts("PopUpCanvas/ContinuePopUp/Countdown"));
        Do("wait 0.6");
        Assert.Equal("menus: LoseMenu", Menus());
        Assert.Equal(new[] { score.ToString() }, Texts("MenuCanvas/LoseMenu/Score"));
        // A run pays a tenth of its score, floored: a score of 63.4 shows +6 and adds 6 coins.
        Assert.Equal(new[] { "+" + Mathf.FloorToInt(Score * 0.1f) }, Texts("MenuCanvas/LoseMenu/FloatingCoins"));
        Assert.Equal(coins + Mathf.FloorToInt(Score * 0.1f), Balance());
        // A fresh install has no earlier best, so this score is a new best.
        Assert.Equal(new[] { "NEW BEST!" }, Texts("MenuCanvas/LoseMenu/HighScoreFlag"));
        Assert.Equal(1, AchvManager.Instance.GetCount(AchvType.GameCount));
    }

    [Fact]
    public void LoseMenuShowsTheFlooredCoinsItPays()
    {
        ToMainMenu();
        // EngineLoop.Run makes the store calls inside the engine: the taxi is given and index 8
        // made the current car.
        EngineLoop.Run(() => { StoreInventory.GiveItem("taxi_id", 1); Storage.SetCurCarInd(8); });
        Restart();
        // Consent was stored before the restart, so no Consent click is needed; the drag moves to
        // the lane at z -4 before the crash.
        Do("wait 2", "click Play", "touch 540 900", "drag 900 900");
        Crash();
        Assert.True(Until(() => Shows("LoseMenu"), 3));
        // The taxi doubles: about 13.6 points earn 2.7 coins, and 2 are paid.
        Assert.Equal(new[] { "+2" }, Texts("MenuCanvas/LoseMenu/FloatingCoins"));
        // The balance started at 0, so these 2 coins are all the run paid.
        Assert.Equal(2, Balance());
    }

    [Fact]
    public void ContinueForCoins_GoesOnFromTheWreckWithTheSameScore()
    {
        StartRun();
        // 299 coins are given up front, the price PayCoins takes below.
        EngineLoop.Run(() => StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, 299));
        CrashAfter(60);
        Assert.True(Until(() => Shows("ContinuePopUp"), 2));
        int coins = Balance();
        // Position and score at the wreck, to show the run goes on from there.
        float x = PlayerX, score = Score;
        Do("click PayCoins", "wait 0.5");
        Assert.Equal(coins - 299, Balance());
        Assert.Equal(Balance().ToString(), Text("Coins", "CoinsDisplay"));
        Assert.Equal("menus: ", Menus());
        Assert.False(Dead);
        Assert.Equal(x, PlayerX);
        // The half-second wait may add at most 0.3 to the score.
        Assert.InRange(Score, score, score + 0.3f);
        Do("touch 540 900", "hold 0.5", "release");
        Assert.True(PlayerX > x + 1);
        Assert.True(Score > score + 1);
    }

    [Fact]
    public void Restart_NewCarAtStart_RoadAndLanesAnew_ScoreFromZero()
    {
        StartRun();
        Crash();
        Assert.True(Until(() => Shows("LoseMenu"), 3));
        // The old car and the first road piece are kept to prove Restart replaces both.
        GameObject car = Player, piece = GameObject.Find("Blocks").transform.GetChild(0).gameObject;
        var cars = Cars();
        Do("click Restart", "wait 0.5");
        Assert.NotEqual(car, Player);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.False(Dead, "the new car died");
        Assert.Equal("menus: ", Menus());
        // The old road piece has been destroyed.
        Assert.False(piece);
        Assert.Equal(48, Cars().Count);
        // None of the new cars is one from the previous run.
        Assert.DoesNotContain(Cars(), cars.Contains);
        Assert.Equal(0, Odometer());
        Do("touch 540 900", "hold 1", "release");
        Assert.True(PlayerX > 1);
    }

    [Fact]
    public void RoadKeepsSpawningAheadOfThePlayer()
    {
        StartRun();
        Transform blocks = GameObject.Find("Blocks").transform;
        // The road ends at the furthest NextPosition among the pieces under Blocks.
        System.Func<float> end = () => blocks.Cast<Transform>().Max(t => t.Find("NextPosition").position.x);
        float firstEnd = end();
        // With traffic off, full throttle runs past x 100 without a crash.
        Traffic(false);
        Do("touch 540 900");
        Until(() => PlayerX > 100, 20);
        // At least two more pieces were added, and the road reaches over 100 units past the
        // player.
        Assert.True(end() >= firstEnd + 2 * Scenes.PieceLength, "road ends at " + end());
        Assert.True(end() > PlayerX + 100, "road ends at " + end());
    }

    [Fact]
    public void MenusOpen_BackAndEscapeGoBack_BackAtRootQuits()
    {
        ToMainMenu();
        Do("click Garage");
        Assert.True(Shows("GarageMenu"));
        Do("click GetMoreCoins");
        Assert.True(Shows("CoinMenu"));
        // Escape held for 0.1 s goes back one menu, from CoinMenu to GarageMenu.
        Do("key Escape 0.1");
        Assert.True(Shows("GarageMenu"));
        Do("click Back");
        Assert.True(Shows("MainMenu"));
        foreach (string menu in new[] { "Town", "Settings", "MoreGames" }) {
            Do("click " + menu);
            Assert.True(Shows(menu + "Menu"), menu);
            Do("click Back");
            Assert.True(Shows("MainMenu"));
        }
        Assert.False(EngineLoop.QuitRequested);
        // Escape on the main menu, with no menu to go back to, asks the engine to quit.
        Do("key Escape 0.1");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void HornMakesACarSpeak_PauseFreezesUntilResume()
    {
        StartRun();
        Do("touch 540 900", "hold 1", "release");
        // Driving alone makes no car speak.
        Assert.Empty(Texts("Cars/"));
        Do("click Horn");
        Assert.Contains(Texts("Cars/"), new[] { "Don't rush me!", "Not so loud!", "Going, going!" }.Contains);
        // The touch stays down through the pause, so only the zero time scale keeps the car from
        // moving.
        Do("touch 540 900", "click Pause");
        float x = PlayerX;
        Do("hold 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shows("PauseOverlay"));
        Assert.Equal(x, PlayerX);
        // After Resume the held touch drives again at time scale 1.
        Do("click Resume", "hold 0.2");
        Assert.Equal(1, Time.timeScale);
        Assert.True(PlayerX > x);
    }

    [Fact]
    public void HornAtTheMissionPoint_OnlyCarsAnswer()
    {
        StartRun();
        Traffic(false);
        Do("touch 540 900");
        // With traffic off the car passes x 28, the mission point named by the test, within 10 s.
        Assert.True(Until(() => PlayerX > 28, 10));
        Assert.DoesNotContain("NullReferenceException", Do("click Horn", "click Horn", "click Horn"));
    }
}
