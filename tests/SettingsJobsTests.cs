using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStart;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, controls, privacy, sound and camera, through the start's scenes and commands.</summary>
public class SettingsJobsTests : GameTest
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    string Prefs { get { return (string)typeof(GameTest).GetField("prefs", Any).GetValue(this); } }

    /// <summary>Starts the program on this test's prefs, as after a fresh install or a restart of the phone.</summary>
    void Begin()
    {
        // What the last run left in statics and a new process wouldn't have.
        typeof(SoundManager).GetField("_instance", Any).SetValue(null, null);
        typeof(AdProvider).GetField("_instance", Any).SetValue(null, null);
        typeof(Purchaser).GetField("Instance", Any).SetValue(null, null);
        typeof(AdmobAd).GetField("Instance", Any).SetValue(null, null);
        typeof(SoomlaStore).GetProperty("Initialized").SetValue(null, false);
        typeof(Storage).GetField("townIndexCahce", Any).SetValue(null, -1);
        UnityEngine.Random.InitState(1);
        Commands.Begin(Prefs);
    }

    /// <summary>The first start: consent given, the league invitation closed, the main menu.</summary>
    void Install()
    {
        Begin();
        Run("wait 2", "click Consent", "wait 2", "click Close");
    }

    static string Run(params string[] lines) { return StartTest.Do(lines); }

    static GameObject Find(string name) { return EngineLoop.SceneObjects().First(go => go.name == name); }
    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }
    static T Menu<T>() where T : Component { return Find("Menu").GetComponent<T>(); }
    static GameObject Player() { return EngineLoop.SceneObjects().First(go => go.GetComponent<PlayerMove>() != null); }
    static AudioSource Source(int i) { return SoundManager.Instance.GetComponents<AudioSource>()[i]; }
    static float Speed() { return Get<float>(Player().GetComponent<PlayerMove>(), "curSpeed"); }

    [Fact]
    public void Controls_ChosenInSettingsIsStoredShownAndKeptOnTheNextStart()
    {
        Install();
        var controls = Menu<ControlSwither>();
        string shown = Run("click Settings", "click Controls", "screen");
        Assert.Contains("menus: SettingsMenu, HowToPlay", shown);
        Assert.Equal(controls.selectedButtonSprite, controls.standardButtonImage.sprite);
        Run("click AlternativeControls");
        Assert.True(Storage.isAlternativeControls());
        Assert.True(PlayerControls.alternativeControls);
        Assert.Equal(controls.selectedButtonSprite, controls.advancedButtonImgage.sprite);
        Assert.Equal(controls.notSelectedButtonSprite, controls.standardButtonImage.sprite);
        // Chosen from the settings, not in a game: the menus stay, no HUD.
        Assert.False(Menu<NavigationManager>().breakPedal.activeSelf);
        Assert.Contains("menus: SettingsMenu\n", Run("click Close", "screen"));

        PlayerControls.alternativeControls = false;
        Begin();
        Run("wait 3");
        Assert.True(PlayerControls.alternativeControls);
        Run("click Settings", "click Controls");
        controls = Menu<ControlSwither>();
        Assert.Equal(controls.selectedButtonSprite, controls.advancedButtonImgage.sprite);
    }

    [Fact]
    public void Controls_ChosenInTheFirstGamesPopUpShowsTheHud()
    {
        Install();
        Assert.Contains("menus: HowToPlay", Run("click Play", "wait 0.5", "screen"));
        var nav = Menu<NavigationManager>();
        Run("click AlternativeControls");
        Assert.True(nav.breakPedal.activeSelf);
        Assert.Contains("menus: \n", Run("click Close", "screen"));
    }

    [Fact]
    public void AlternativeControls_BottomBandBrakesAboveAcceleratesSwipesChangeLane()
    {
        Install();
        Traffic(false);
        Run("click Play", "click AlternativeControls", "click Close", "touch 540 900", "hold 2");
        float speed = Speed(), z = Player().transform.position.z;
        Assert.True(speed > 0);
        Run("drag 900 900", "hold 1.5");
        Assert.Equal(z - 4, Player().transform.position.z, 1);
        var shadow = Menu<NavigationManager>().breakPedal.GetComponent<Shadow>();
        Assert.True(shadow.enabled);
        Run("release", "wait 0.1", "touch 540 100", "hold 0.5");
        Assert.False(shadow.enabled);
        Assert.True(Speed() < speed);
        Run("release", "wait 0.1");
        Assert.True(shadow.enabled);
    }

    [Fact]
    public void StandardControls_NoBrakePedal()
    {
        Install();
        Run("click Play", "click StandardControls", "click Close", "touch 540 100", "hold 1");
        Assert.False(Menu<NavigationManager>().breakPedal.activeSelf);
        Assert.True(Speed() > 0);
    }

    [Fact]
    public void Privacy_AnswerChangesInSettings()
    {
        Install();
        Assert.Contains("Privacy", Run("click Settings", "screen"));
        Assert.Contains("menus: SettingsMenu, GDPRPopUp", Run("click Privacy", "screen"));
        Run("click Dissent");
        Assert.False(GDPRStorage.GetGDPRAskedConsent());
        Assert.False(GDPRStorage.GetAdsPersonalisation());
        Run("click Consent");
        Assert.True(GDPRStorage.GetGDPRAskedConsent());
        Assert.True(GDPRStorage.GetAdsPersonalisation());
    }

    [Fact]
    public void Privacy_NoButtonWithoutAFirstAnswer()
    {
        GDPRAdmob.GDPRAdmobPlugin.IsInEU = false;
        try {
            Begin();
            Run("wait 3", "click Close");
            Assert.DoesNotContain("Privacy", Run("click Settings", "screen"));
        } finally {
            GDPRAdmob.GDPRAdmobPlugin.IsInEU = true;
        }
    }

    [Fact]
    public void Sound_EffectsEngineAndRainPlayOnTheirSources()
    {
        // The factory town's road holds its rain.
        Storage.SetCurTownInd(6);
        Install();
        Traffic(false);
        var sm = SoundManager.Instance;
        Assert.Equal(sm.rainSound, Source(3).clip);
        Assert.True(Source(3).isPlaying && !Source(3).mute);
        // The garage shows normal weather: the rain stops.
        Run("click Garage");
        Assert.True(Source(3).mute);
        Run("click Back", "click Settings", "click Controls");
        Assert.Contains(sm.button, Source(0).oneShots);
        Assert.True(Source(2).mute);

        Run("click Back", "click Back", "click Play", "click StandardControls", "click Close", "touch 540 900", "hold 2");
        Assert.False(Source(2).mute);
        float max = Get<float>(Player().GetComponent<PlayerMove>(), "maxSpeed"), pitch = Speed() / max + 1;
        Assert.Equal(pitch, Source(2).pitch, 3);
        Assert.Equal(0.8f + Speed() / max / 2, Source(2).volume, 3);
        // A lane change: up by 0.5, then 0.7, then back to the speed's pitch.
        Run("drag 900 900", "wait 0.1");
        Assert.Equal(pitch + 0.5f, Source(2).pitch, 3);
        Run("wait 0.2");
        Assert.Equal(pitch + 0.7f, Source(2).pitch, 3);
        Run("wait 0.4");
        Assert.Equal(Speed() / max + 1, Source(2).pitch, 3);
        Traffic(true);
        Crash();
        Assert.True(Source(2).mute);
        Assert.Contains(sm.playerCollision, Source(0).oneShots);
        Run("release", "wait 2", "click NoThanks", "wait 2");
        Assert.Contains(sm.coin, Source(0).oneShots);
    }

    [Fact]
    public void Sound_AudioOffKeepsTheEngineAndRainMuted()
    {
        Storage.SetCurTownInd(6);
        Storage.ToggleEnableAudio();
        Install();
        Run("click Play", "click StandardControls", "click Close", "wait 1");
        Assert.True(Source(2).mute);
        Assert.Equal(SoundManager.Instance.rainSound, Source(3).clip);
        Assert.True(Source(3).isPlaying && Source(3).mute);
    }

    [Fact]
    public void Sound_ButtonMutesTheEffectsAndWeather_KeptOnTheNextStart_ThenOnAgain()
    {
        Install();
        Run("click Settings", "click Sound");
        Assert.False(Storage.isEnableAudio());
        Assert.True(Source(0).mute && Source(3).mute);
        Begin();
        Run("wait 3", "click Settings");
        Assert.True(Source(0).mute && Source(3).mute);
        Run("click Sound");
        Assert.True(Storage.isEnableAudio());
        Assert.False(Source(0).mute || Source(3).mute);
    }

    /// <summary>Drives on, frame by frame, until the player's car is hit.</summary>
    static void Crash()
    {
        for (int i = 0; i < 900 && !Player().GetComponent<HitManager>().hasBeenHit; i++)
            EngineLoop.Step();
        Assert.True(Player().GetComponent<HitManager>().hasBeenHit);
    }

    [Fact]
    public void Camera_DampsBehindShakesOnDeathKeepsItsPlaceOnARebornSnapsBackOnANewCar()
    {
        Install();
        Traffic(false);
        Transform cam = Find("Main Camera").transform;
        var follow = cam.GetComponent<CameraDampFollow>();
        Run("click Play", "click StandardControls", "click Close", "touch 540 900", "hold 2.5", "drag 900 900", "hold 1");
        // Behind the player by the town's offset, a little further while it damps.
        Assert.InRange(Player().transform.position.x - follow.playPosNormal.x - cam.position.x, 0.1f, 4);
        Assert.Equal(follow.playPosNormal.y, cam.position.y, 2);
        Assert.Equal(follow.playPosNormal.z, cam.position.z, 2);
        // Far enough for the continue pop-up once the traffic is back.
        Run("hold 2.5");
        Traffic(true);
        Crash();
        // Damping alone would move it on steadily towards the view over the wreck; the shake throws it back.
        var path = Enumerable.Range(0, 30).Select(i => { EngineLoop.Step(); return cam.position; }).ToList();
        Assert.Contains(path.Zip(path.Skip(1), (a, b) => b.x < a.x), back => back);
        Run("release", "wait 1");
        Vector3 at = cam.position;
        Run("click WatchAd", "wait 0.0167");
        Assert.False(Player().GetComponent<HitManager>().hasBeenHit);
        Assert.True(Vector3.Distance(at, cam.position) < 0.1f);
        Run("touch 540 900", "wait 0.1");
        Crash();
        Run("release", "wait 1.6", "click Restart");
        Assert.Equal(Get<Vector3>(follow, "initialPos"), cam.position);
    }

    [Theory]
    [InlineData(3, 30, 270, -8, 10, 0)]
    [InlineData(4, 35, 0, 6, 12, -14)]
    public void Camera_TurnsAndTakesTheTownsOffsetInTowns3And4(int town, float rx, float ry, float x, float y, float z)
    {
        Install();
        EngineLoop.Run(() => Storage.SetCurTownInd(town));
        Begin();
        Run("wait 3", "click Play", "click StandardControls", "click Close", "wait 1.5");
        Transform cam = Find("Main Camera").transform;
        Assert.Equal(new Vector3(rx, ry, 0), cam.rotation.eulerAngles);
        Assert.True(Vector3.Distance(new Vector3(Player().transform.position.x - x, y, z), cam.position) < 0.01f);
    }

    [Fact]
    public void CameraShake_OnDeathEndsWhereItStarted()
    {
        GameObject go = Inactive("camera");
        go.transform.position = new Vector3(1, 2, 3);
        CameraShake shake = go.AddComponent<CameraShake>();
        shake.duration = 0.5f;
        shake.magnitude = 0.4f;
        go.SetActive(true);
        EngineLoop.Run(() => EventManager.TriggerEvent(Events.PlayerDeath));
        Assert.NotEqual(new Vector3(1, 2, 3), go.transform.position);
        Assert.Equal(3, go.transform.position.z);
        for (int i = 0; i < 40; i++)
            EngineLoop.Step();
        Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
    }
}
