/*
 * Plays consent, the store, purchases, ads, achievements and rate rewards from the start, judging
 * results by item balances, store events, printed log lines and which scene objects are active.
 * Tests change how the consent and purchase plugins behave through static switches such as
 * GDPRAdmobPlugin.IsInEU, GDPRAdmobPlugin.Answers and UnityPurchasing.ApprovePurchases, set before
 * the restart or click they affect. Prefs handed to StartGame or Restart stand for earlier runs: a
 * game index, coins, a high score or an owned item. Die ends a run in traffic and returns what was
 * printed, which the ad and achievement tests search for log lines.
 */
using System;
using System.Linq;
using System.Reflection;
using GDPRAdmob;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Consent, the store, purchases, ads, achievements and rate rewards, played from the start.</summary>
public class StorePlayTests : StartTest
{
    /// <summary>Holds the accelerator into the traffic until the lose menu shows (or the continue pop-up, if kept).</summary>
    static string Die(bool keepContinue = false)
    {
        // Captures everything printed while dying, so callers can look for ad and Social lines.
        return Printed(() => {
            Do("touch 540 900");
            // Checks every frame, for up to 30 s, whether either screen is active.
            Until(() => Shown("LoseMenu") || Shown("ContinuePopUp"), 30, EngineLoop.FrameTime);
            // Unless keepContinue is set, a shown continue pop-up is declined with NoThanks so the
            // caller lands on the lose menu.
            Do("release", !keepContinue && Shown("ContinuePopUp") ? "click NoThanks" : "");
        });
    }

    /// <summary>
    /// Unlike Shows, which reads the menu line of screen, this asks whether any scene object of the
    /// name is active in the hierarchy.
    /// </summary>
    static bool Shown(string name) { return EngineLoop.SceneObjects().Any(go => go.name == name && go.activeInHierarchy); }

    // ---- consent ----

    [Fact]
    public void Consent_InEUPanelWaitsForAnswer_AdsPersonalisedAfterConsent()
    {
        Do("wait 3");
        // In the EU the panel waits: scene 0 stays until Consent is clicked, which loads scene 1
        // and stores that consent was asked and given with personalised ads.
        Assert.True(Shown("ConsentPanel"));
        Assert.Equal(0, EngineLoop.CurrentScene);
        Do("click Consent", "wait 1");
        Assert.Equal(1, EngineLoop.CurrentScene);
        Assert.True(GDPRStorage.hadAskedGDPR() && GDPRStorage.GetGDPRAskedConsent() && GDPRStorage.GetAdsPersonalisation());
    }

    [Theory]
    [InlineData(true, true, null, "Dissent", true)]
    [InlineData(false, true, null, null, false)]
    [InlineData(true, false, "0", null, true)]
    [InlineData(true, false, "1", null, false)]
    public void Consent_AnswerOutsideEUOrStoredChoiceAfterTimeout_DecideAds(bool inEU, bool answers, string stored, string click, bool npa)
    {
        // Cases in order: in the EU, answering Dissent gives non-personalised ads; outside the EU
        // the answer needs no click and ads are personalised; with no answer, a stored given
        // consent of "0" makes ads non-personalised and "1" personalised.
        GDPRAdmobPlugin.IsInEU = inEU;
        GDPRAdmobPlugin.Answers = answers;
        // A stored choice is written as prefs an earlier run would have left: consent asked, and
        // the consent given.
        Restart(stored == null ? new string[0] : new[] { "GDPR_ASKED_CONSENT", "1", "GDPR_GIVEN_CONSENT", stored });
        Do("wait 9", click == null ? "" : "click " + click, "wait 0.5");
        // When the plugin answers, scene 1 is loaded by 9.5 s; without an answer scene 0 is still
        // up, and either way scene 1 follows within 2 more seconds.
        Assert.Equal(answers ? 1 : 0, EngineLoop.CurrentScene);
        Do("wait 2");
        Assert.Equal(1, EngineLoop.CurrentScene);
        Assert.Equal(!npa, GDPRStorage.GetAdsPersonalisation());
    }

    [Fact]
    public void Consent_NoAnswerNeverAsked_PanelAfterTenSeconds()
    {
        // No answer and no stored choice: the panel waits for the ten-second timeout, missing at
        // 9.5 s and shown by 10.5 s, while scene 0 stays.
        GDPRAdmobPlugin.Answers = false;
        Restart();
        Do("wait 9.5");
        Assert.False(Shown("ConsentPanel"));
        Do("wait 1");
        Assert.True(Shown("ConsentPanel"));
        Assert.Equal(0, EngineLoop.CurrentScene);
    }

    // ---- store start, coins, buying ----

    [Fact]
    public void StoreStart_FirstRunOwnsFirstCarAndTowns_LaterRunsChangeNothing()
    {
        ToMainMenu();
        // A first run owns the classic car and every town.
        Assert.Equal(1, Balance("classic_id"));
        Assert.All(TrafficAssets.GetTowns(), town => Assert.Equal(1, Balance(town.ItemId)));
        // Car index 8 is set, then a restart: the choice survives and the owned items stay at 1,
        // not granted again.
        Storage.SetCurCarInd(8);
        StartGame();
        Assert.Equal(8, Storage.GetCurCarInd());
        Assert.Equal(1, Balance("classic_id"));
        Assert.Equal(1, Balance("green_town_ID"));
    }

    [Fact]
    public void CoinsDisplay_ShowsBalance_EarnedCoinsPlaySoundAndScale()
    {
        // The pref under the Coins key seeds the balance with 40.
        StartGame(Coins, "40");
        Assert.Equal("40", Text("Coins", "CoinsDisplay"));
        Do("click Play", "click StandardControls", "click Close");
        Die();
        Assert.True(Balance(Coins) > 40);
        Assert.Equal(Balance(Coins).ToString(), Text("Coins", "CoinsDisplay"));
        // Right after coins are earned the display is scaled above 1.2 and the coin sound is
        // played; a second later the scale is back to 1.
        Assert.True(Find("CoinsDisplay").transform.localScale.x > 1.2f);
        Assert.Contains(SoundManager.Instance.coin, SoundManager.Instance.GetComponent<AudioSource>().oneShots);
        Do("wait 1");
        Assert.Equal(1, Find("CoinsDisplay").transform.localScale.x);
    }

    [Fact]
    public void CoinsDisplay_ShownAgain_ShowsBalanceHeld()
    {
        StartGame(Coins, "1700");
        Do("click MoreGames", "wait 0.1", "click Twitter", "wait 1.1", "click Back");
        // The Twitter reward adds 100 about a second after its click, so the display shows 1800 on
        // return from the 1700 start.
        Assert.Equal("1800", Text("Coins", "CoinsDisplay"));
    }

    [Fact]
    public void Garage_BuyWithCoins_TakesPriceOwnsCarRaisesPurchase()
    {
        StartGame(Coins, "2000");
        string bought = null;
        // The handler records the id raised with OnItemPurchased and is removed right after the
        // clicks.
        Action<PurchasableVirtualItem, string> heard = (item, payload) => bought = item.ItemId;
        StoreEvents.OnItemPurchased += heard;
        Do("click Garage", "click BuyTaxi");
        StoreEvents.OnItemPurchased -= heard;
        Assert.Equal("taxi_id", bought);
        Assert.Equal(1, Balance("taxi_id"));
        // 2000 coins less the taxi's price leaves 500, so the taxi costs 1500.
        Assert.Equal("500", Text("Coins", "CoinsDisplay"));
    }

    [Fact]
    public void Garage_DriveOwnedCar_RunsWithItPaysDouble_CarNotOwnedKeepsCurrent()
    {
        StartGame(Coins, "2000");
        Do("click Garage", "click DriveLimo");
        // The limo isn't owned, so the current car stays 0 and the garage stays open.
        Assert.Equal(0, Storage.GetCurCarInd());
        Assert.True(Shown("GarageMenu"));
        Do("click BuyTaxi", "click DriveTaxi", "click StandardControls", "click Close");
        Assert.Equal(8, Storage.GetCurCarInd());
        // The taxi's run uses a maxSpeed of 14, read from PlayerMove's private field.
        Assert.Equal(14f, typeof(PlayerMove).GetField("maxSpeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Player.GetComponent<PlayerMove>()));
        Die();
        // The taxi doubles pay: the 500 left after buying plus floor(score * 2 * 0.1), so a score
        // of 13.6 adds 2.
        Assert.Equal(500 + Mathf.FloorToInt(ScoreManager.score * 2f * 0.1f), Balance(Coins));
    }

    [Fact]
    public void Garage_DriveHoverCar_TiltsNoFurtherThanItsLimit()
    {
        // The pref marks the MIB car as owned before the start.
        StartGame("Track_MIB_id", "1");
        Do("click Garage", "click DriveMIB", "click StandardControls", "click Close");
        Traffic(false);
        Do("touch 540 900", "hold 2");
        // After 2 s of full throttle the model leans, its x tilt between 1 and 10.01 degrees.
        Assert.InRange(GameObject.Find("HoverCar(Clone)").transform.Find("Model").localRotation.eulerAngles.x, 1, 10.01f);
    }

    [Fact]
    public void CoinMarket_UnpaidGrantsNothing_ApprovedGrantsPackAndNoAds()
    {
        ToMainMenu();
        // Purchases not approved print OnPurchaseFailed and grant nothing.
        string text = Do("click GetMoreCoins", "click Buy3000Coins", "click BuyNoAds");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'coins_3k2_prod_id'", text);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'no_ads_prod_id'", text);
        Assert.Equal(0, Balance(Coins) + Balance("no_ads_ID"));
        // Once purchases are approved, the 9000-coin pack and no-ads both reach the inventory and
        // the display.
        UnityPurchasing.ApprovePurchases = true;
        Do("click Buy9000Coins", "click BuyNoAds");
        Assert.Equal(9000, Balance(Coins));
        Assert.Equal("9000", Text("Coins", "CoinsDisplay"));
        Assert.True(TrafficAssets.hasNoAds());
    }

    // ---- ads ----

    [Theory]
    [InlineData("4", "0", true)]
    [InlineData("3", "0", false)]
    [InlineData("4", "1", false)]
    public void Interstitial_AtLoseMenuEveryFifthGame_UnlessNoAds(string gamesBefore, string noAds, bool shown)
    {
        // KG_game_index counts the games before this one: at 4 this is the fifth game, which shows
        // the interstitial, at 3 it isn't, and a no_ads_ID balance of 1 stops it.
        StartGame("KG_game_index", gamesBefore, "no_ads_ID", noAds);
        Do("click Play", "click StandardControls", "click Close");
        string text = Die();
        Assert.True(Shown("LoseMenu"));
        Assert.Equal(shown, text.Contains("Ads: showing interstitial"));
        // In every case an interstitial is ready once the lose menu is up.
        Assert.True(AdmobAd.Instance.isInterstitialReady());
    }

    [Fact]
    public void CoinsForAd_PaidTwoFramesAfterVideo_VideoAskedAgain()
    {
        ToMainMenu();
        string text = Do("click GetMoreCoins", "click CoinsForAd");
        Assert.Contains("Ads: showing rewarded video", text);
        // A video is ready again right after one is shown.
        Assert.True(AdmobAd.Instance.isVideoReady());
        // The first frame's Update takes the reward from the ad's callback; the next gives it.
        Do("wait 0.02");
        Assert.Equal(0, Balance(Coins));
        Do("wait 0.02");
        // The ad pays 250 coins.
        Assert.Equal(250, Balance(Coins));
    }

    [Fact]
    public void CarForAd_BuysCarThroughStore()
    {
        ToMainMenu();
        // Three hundredths of a second give the reward its frames; the red car is then owned and
        // the coin balance stays 0.
        Do("click Garage", "click AdForRedCar", "wait 0.03");
        Assert.Equal(1, Balance("redcar2_id"));
        Assert.Equal(0, Balance(Coins));
    }

    [Fact]
    public void RebornForAd_RunGoesOn()
    {
        ToMainMenu();
        Do("click Play", "click StandardControls", "click Close");
        // As if the run had gone far enough since the last continue.
        MenuManager menu = Menu<MenuManager>();
        typeof(MenuManager).GetField("lastScore", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(menu, -100f);
        // Die(true) leaves the continue pop-up open for WatchAd.
        Die(true);
        float score = ScoreManager.score;
        Do("click WatchAd", "wait 0.5");
        // The run goes on: the game is running, neither the pop-up nor the lose menu shows, and
        // the score hasn't dropped.
        Assert.True(menu.isGameRunning);
        Assert.False(Shown("ContinuePopUp") || Shown("LoseMenu"));
        Assert.True(ScoreManager.score >= score);
    }

    // ---- achievements ----

    [Fact]
    public void Achievements_RunUnlocksTiersSavesCountsReportsScore_OneRunCountsStartOver()
    {
        // A fresh start prints a failed Social authentication.
        Assert.Contains("Authentication status: False", ToMainMenu());
        // One run with a single lane change, the drag right, then a crash; both outputs are joined
        // for the searches below.
        string text = Do("click Play", "click StandardControls", "click Close", "touch 540 900", "hold 1", "drag 900 900", "hold 0.5", "release") + Die();
        Assert.Contains("Social: progress 100 on achievement ACHIEVEMENT_ID_10", text);
        // The game count is saved under Achv_GameCount_count.
        Assert.Equal(1, StorageProvider.GetInt("Achv_GameCount_count"));
        // The leaderboard receives the floored score.
        Assert.Contains("Social: score " + Mathf.FloorToInt(ScoreManager.score) + " on leaderboard YOUR_LEADERBOARD_ID_DEFAULT", text);
        Do("click Restart");
        // Restart zeroes the per-run ChangeLane count while the lasting ChangeLaneSum keeps its 1.
        Assert.Equal(0, AchvManager.Instance.GetCount(AchvType.ChangeLane));
        Assert.Equal(1, AchvManager.Instance.GetCount(AchvType.ChangeLaneSum));
    }

    [Fact]
    public void BuyCarAchievement_EachCarBoughtCounts_FirstReportsFirstTier()
    {
        StartGame(Coins, "2000");
        // Buying the taxi, the first car bought, reports the first tier at once.
        Assert.Contains("Social: progress 100 on achievement ACHIEVEMENT_ID_01", Do("click Garage", "click BuyTaxi"));
        // The red car from the ad counts as a second purchase; after the run the saved count is 2.
        Do("click AdForRedCar", "wait 0.03", "click Back", "click Play", "click StandardControls", "click Close");
        Die();
        Assert.Equal(2, StorageProvider.GetInt("Achv_BuyCar_count"));
    }

    [Fact]
    public void MedalButton_CountsMedal_FirstTierGivesCar()
    {
        ToMainMenu();
        // The Medal button reports the first medal tier and gives the katafalk_id car.
        Assert.Contains("Social: progress 100 on achievement ACHIEVEMENT_ID_16", Do("click MoreGames", "wait 0.1", "click Medal"));
        Assert.Equal(1, Balance("katafalk_id"));
    }

    [Fact]
    public void ExtraAchiv_RechecksMedalsASecondAfterSceneStarts()
    {
        ToMainMenu();
        // Five medals at once, as a league reward gives them, unlock one tier.
        EngineLoop.Run(() => AchvManager.Instance.IncAchv(AchvType.MedalsCount, 5));
        Assert.Equal(0, Balance("hammer_id"));
        // The consent pref lets this restart reach scene 1 without the panel.
        Restart("GDPR_ASKED_CONSENT", "1");
        Until(() => EngineLoop.CurrentScene == 1, 10, EngineLoop.FrameTime);
        // At 0.9 s into scene 1 the reward isn't given yet; by 1.1 s the tier is reported and
        // hammer_id owned.
        Do("wait 0.9");
        Assert.Equal(0, Balance("hammer_id"));
        Assert.Contains("Social: progress 100 on achievement ACHIEVEMENT_ID_17", Do("wait 0.2"));
        Assert.Equal(1, Balance("hammer_id"));
    }

    // ---- rate rewards, rate-us ----

    /// <summary>The address a rate reward opens, as the game's code holds it.</summary>
    static string Url(RateRewards reward) { return (string)typeof(RateRewards).GetField("url", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reward); }

    [Fact]
    public void RateRewards_OpenAddressPayOnceASecondLater_CountShows()
    {
        ToMainMenu();
        Do("click MoreGames", "wait 0.1");
        // Three rate rewards are left at first.
        Assert.Equal("3", Text("RewardsLeft"));
        // The Twitter click opens the reward's address at once but pays only after about a second:
        // 0 at 0.9 s, 100 at 1.1 s.
        Assert.Contains("OpenURL: " + Url(new TwitterReward(null)) + "\n", Do("click Twitter", "wait 0.9"));
        Assert.Equal(0, Balance(Coins));
        Do("wait 0.2");
        Assert.Equal(100, Balance(Coins));
        // The count drops to 2 and Twitter's Reward marker is hidden.
        Assert.Equal("2", Text("RewardsLeft"));
        Assert.False(Find("Reward", "Twitter").activeSelf);
        // A second click pays nothing.
        Do("click Twitter", "wait 1.5");
        Assert.Equal(100, Balance(Coins));
        // After a restart the count and the hidden marker stay as they were.
        StartGame();
        Do("click MoreGames", "wait 0.1");
        Assert.Equal("2", Text("RewardsLeft"));
        Assert.False(Find("Reward", "Twitter").activeSelf);
    }

    [Fact]
    public void RateUs_ShowsOnceOnThirdRestartOfAnotherDay_StoreButtonOpensStoreAndGoesBack()
    {
        // Prefs: ten games played, a best of 41, and a rate-us day of today's day mod 28 plus 1,
        // which never equals today (day 5 gives 6, day 28 gives 1, day 31 gives 4).
        StartGame("KG_game_index", "10", "KG_hiscore", "41", "rateus_day", (DateTime.Now.Day % 28 + 1).ToString());
        Do("click Play", "click StandardControls", "click Close");
        // RateUs stays hidden through the first two restarts and shows after the third.
        for (int i = 0; i < 3; i++) {
            Assert.False(Shown("RateUs"));
            Die();
            Do("click Restart");
        }
        Assert.True(Shown("RateUs"));
        // RateStore opens a store address and closes RateUs.
        Assert.Contains("OpenURL: ", Do("click RateStore"));
        Assert.False(Shown("RateUs"));
        // A further restart doesn't show it again.
        Die();
        Do("click Restart");
        Assert.False(Shown("RateUs"));
    }
}
