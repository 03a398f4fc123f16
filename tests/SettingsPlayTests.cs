/*
 * Plays through settings, control schemes, privacy, sound and camera using the base test's
 * commands, scenes and touch input. Private fields of PlayerMove and CameraDampFollow are read by
 * reflection to compare speed and positions. Town indices are set in storage before a start, so
 * the scene loads that town's road, weather and camera offset.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, controls, privacy, sound and camera, through the start's scenes and commands.</summary>
public class SettingsPlayTests : StartTest
{
    /// <summary>
    /// Only instance non-public fields. Get throws NullReferenceException on a misspelled name.
    /// </summary>
    const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Instance;

    static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }
    /// <summary>
    /// The player car's current speed, read from PlayerMove's private field.
    /// </summary>
    static float Speed() { return Get<float>(Player.GetComponent<PlayerMove>(), "curSpeed"); }

    [Fact]
    public void Controls_ChosenInSettingsIsStoredShownAndKeptOnTheNextStart()
    {
        ToMainMenu();
        var controls = Menu<ControlSwither>();
        string shown = Do("click Settings", "click Controls", "screen");
        Assert.Contains("menus: SettingsMenu, HowToPlay", shown);
        // Standard controls are the default, shown by the selected sprite.
        Assert.Equal(controls.selectedButtonSprite, controls.standardButtonImage.sprite);
        Do("click AlternativeControls");
        // Choosing stores the setting and sets the static flag at once.
        Assert.True(Storage.isAlternativeControls());
        Assert.True(PlayerControls.alternativeControls);
        Assert.Equal(controls.selectedButtonSprite, controls.advancedButtonImgage.sprite);
        Assert.Equal(controls.notSelectedButtonSprite, controls.standardButtonImage.sprite);
        // Chosen from the settings, not in a game: the menus stay, no HUD.
        Assert.False(Menu<NavigationManager>().breakPedal.activeSelf);
        Assert.Contains("menus: SettingsMenu\n", Do("click Close", "screen"));

        // The flag is cleared by hand, so seeing it true after the restart proves it was read back
        // from storage.
        PlayerControls.alternativeControls = false;
        Restart();
        Do("wait 3");
        Assert.True(PlayerControls.alternativeControls);
        Do("click Settings", "click Controls");
        controls = Menu<ControlSwither>();
        Assert.Equal(controls.selectedButtonSprite, controls.advancedButtonImgage.sprite);
    }

    [Fact]
    public void Controls_ChosenInTheFirstGamesPopUpShowsTheHud()
    {
        ToMainMenu();
        // The first game opens the controls pop-up by itself.
        Assert.Contains("menus: HowToPlay", Do("click Play", "wait 0.5", "screen"));
        var nav = Menu<NavigationManager>();
        Do("click AlternativeControls");
        // Chosen during a game, the brake pedal shows at once, and closing leaves no menu.
        Assert.True(nav.breakPedal.activeSelf);
        Assert.Contains("menus: \n", Do("click Close", "screen"));
    }

    [Fact]
    public void AlternativeControls_BottomBandBrakesAboveAcceleratesSwipesChangeLane()
    {
        ToMainMenu();
        // Traffic is removed so nothing can end the run.
        Traffic(false);
        // A touch at y 900, above the bottom band, accelerates.
        Do("click Play", "click AlternativeControls", "click Close", "touch 540 900", "hold 2");
        float speed = Speed(), z = Player.transform.position.z;
        Assert.True(speed > 0);
        Do("drag 900 900", "hold 1.5");
        // A drag to the right moves the car one lane, 4 units down in z.
        Assert.Equal(z - 4, Player.transform.position.z, 1);
        var shadow = Menu<NavigationManager>().breakPedal.GetComponent<Shadow>();
        Assert.True(shadow.enabled);
        Do("release", "wait 0.1", "touch 540 100", "hold 0.5");
        // The pedal's shadow is off while braking in the bottom band and comes back on release.
        Assert.False(shadow.enabled);
        Assert.True(Speed() < speed);
        Do("release", "wait 0.1");
        Assert.True(shadow.enabled);
    }

    [Fact]
    public void StandardControls_NoBrakePedal()
    {
        ToMainMenu();
        // With standard controls there is no pedal, and a bottom touch still drives forward.
        Do("click Play", "click StandardControls", "click Close", "touch 540 100", "hold 1");
        Assert.False(Menu<NavigationManager>().breakPedal.activeSelf);
        Assert.True(Speed() > 0);
    }

    [Fact]
    public void Privacy_AnswerChangesInSettings()
    {
        ToMainMenu();
        Assert.Contains("Privacy", Do("click Settings", "screen"));
        Assert.Contains("menus: SettingsMenu, GDPRPopUp", Do("click Privacy", "screen"));
        // Dissent leaves both stored flags false; Consent sets both.
        Do("click Dissent");
        Assert.False(GDPRStorage.GetGDPRAskedConsent());
        Assert.False(GDPRStorage.GetAdsPersonalisation());
        Do("click Consent");
        Assert.True(GDPRStorage.GetGDPRAskedConsent());
        Assert.True(GDPRStorage.GetAdsPersonalisation());
    }

    [Fact]
    public void Privacy_NoButtonWithoutAFirstAnswer()
    {
        // Outside the EU no first answer is given, so Settings offers no Privacy button.
        GDPRAdmob.GDPRAdmobPlugin.IsInEU = false;
        Restart();
        Do("wait 3", "click Close");
        Assert.DoesNotContain("Privacy", Do("click Settings", "screen"));
    }

    [Fact]
    public void Sound_EffectsEngineAndRainPlayOnTheirSources()
    {
        // The factory town's road holds its rain.
        Storage.SetCurTownInd(6);
        StartGame();
        Traffic(false);
        var sm = SoundManager.Instance;
        // Source 3 carries the rain, 2 the engine and 0 the one-shot effects, as the checks below
        // use them.
        Assert.Equal(sm.rainSound, Source(3).clip);
        Assert.True(Source(3).isPlaying && !Source(3).mute);
        // The garage shows normal weather: the rain stops.
        Do("click Garage");
        Assert.True(Source(3).mute);
        Do("click Back", "click Settings", "click Controls");
        Assert.Contains(sm.button, Source(0).oneShots);
        Assert.True(Source(2).mute);

        Do("click Back", "click Back", "click Play", "click StandardControls", "click Close", "touch 540 900", "hold 2");
        Assert.False(Source(2).mute);
        // Pitch is speed over max plus one, and volume is 0.8 plus half that ratio. At half speed
        // that gives pitch 1.5 and volume 1.05.
        float max = Get<float>(Player.GetComponent<PlayerMove>(), "maxSpeed"), pitch = Speed() / max + 1;
        Assert.Equal(pitch, Source(2).pitch, 3);
        Assert.Equal(0.8f + Speed() / max / 2, Source(2).volume, 3);
        // A lane change: up by 0.5, then 0.7, then back to the speed's pitch.
        Do("drag 900 900", "wait 0.1");
        Assert.Equal(pitch + 0.5f, Source(2).pitch, 3);
        Do("wait 0.2");
        Assert.Equal(pitch + 0.7f, Source(2).pitch, 3);
        Do("wait 0.4");
        Assert.Equal(Speed() / max + 1, Source(2).pitch, 3);
        Traffic(true);
        // The crash mutes the engine and plays the collision. Declining the continue then plays
        // the coin sound.
        Crash();
        Assert.True(Source(2).mute);
        Assert.Contains(sm.playerCollision, Source(0).oneShots);
        Do("wait 2", "click NoThanks", "wait 2");
        Assert.Contains(sm.coin, Source(0).oneShots);
    }

    [Fact]
    public void Sound_AudioOffKeepsTheEngineAndRainMuted()
    {
        Storage.SetCurTownInd(6);
        // With audio off before the start, the engine stays muted and the rain plays silently.
        Storage.ToggleEnableAudio();
        StartGame();
        Do("click Play", "click StandardControls", "click Close", "wait 1");
        Assert.True(Source(2).mute);
        Assert.Equal(SoundManager.Instance.rainSound, Source(3).clip);
        Assert.True(Source(3).isPlaying && Source(3).mute);
    }

    [Fact]
    public void Sound_ButtonMutesTheEffectsAndWeather_KeptOnTheNextStart_ThenOnAgain()
    {
        ToMainMenu();
        // The button turns off both effects and weather at once, and the setting survives a
        // restart.
        Do("click Settings", "click Sound");
        Assert.False(Storage.isEnableAudio());
        Assert.True(Source(0).mute && Source(3).mute);
        Restart();
        Do("wait 3", "click Settings");
        Assert.True(Source(0).mute && Source(3).mute);
        Do("click Sound");
        Assert.True(Storage.isEnableAudio());
        Assert.False(Source(0).mute || Source(3).mute);
    }

    [Fact]
    public void Camera_DampsBehindShakesOnDeathKeepsItsPlaceOnARebornSnapsBackOnANewCar()
    {
        ToMainMenu();
        Traffic(false);
        Transform cam = Find("Main Camera").transform;
        var follow = cam.GetComponent<CameraDampFollow>();
        Do("click Play", "click StandardControls", "click Close", "touch 540 900", "hold 2.5", "drag 900 900", "hold 1");
        // Behind the player by the town's offset, a little further while it damps.
        Assert.InRange(PlayerX - follow.playPosNormal.x - cam.position.x, 0.1f, 4);
        Assert.Equal(follow.playPosNormal.y, cam.position.y, 2);
        Assert.Equal(follow.playPosNormal.z, cam.position.z, 2);
        // Far enough for the continue pop-up once the traffic is back.
        Do("hold 2.5");
        Traffic(true);
        Crash();
        // Damping alone would move it on steadily towards the view over the wreck; the shake throws it back.
        var path = Enumerable.Range(0, 30).Select(i => { EngineLoop.Step(); return cam.position; }).ToList();
        Assert.Contains(path.Zip(path.Skip(1), (a, b) => b.x < a.x), back => back);
        Do("wait 1");
        Vector3 at = cam.position;
        // A continue after an ad revives the player, and the camera stays within 0.1 of where it
        // was.
        Do("click WatchAd", "wait 0.03");
        Assert.False(Dead);
        Assert.True(Vector3.Distance(at, cam.position) < 0.1f);
        Crash();
        Do("wait 1.6", "click Restart");
        // A restart with a new car snaps back to the stored initial position.
        Assert.Equal(Get<Vector3>(follow, "initialPos"), cam.position);
    }

    [Theory]
    [InlineData(3, 30, 270, -8, 10, 0)]
    [InlineData(4, 35, 0, 6, 12, -14)]
    public void Camera_TurnsAndTakesTheTownsOffsetInTowns3And4(int town, float rx, float ry, float x, float y, float z)
    {
        ToMainMenu();
        EngineLoop.Run(() => Storage.SetCurTownInd(town));
        Restart();
        Do("wait 3", "click Play", "click StandardControls", "click Close", "wait 1.5");
        Transform cam = Find("Main Camera").transform;
        Assert.Equal(new Vector3(rx, ry, 0), cam.rotation.eulerAngles);
        Assert.True(Vector3.Distance(new Vector3(PlayerX - x, y, z), cam.position) < 0.01f);
    }

    [Fact]
    public void CameraShake_OnDeathEndsWhereItStarted()
    {
        // Inactive so duration and magnitude are set before the component wakes.
        GameObject go = Inactive("camera");
        go.transform.position = new Vector3(1, 2, 3);
        CameraShake shake = go.AddComponent<CameraShake>();
        shake.duration = 0.5f;
        shake.magnitude = 0.4f;
        go.SetActive(true);
        EngineLoop.Run(() => EventManager.TriggerEvent(Events.PlayerDeath));
        Assert.NotEqual(new Vector3(1, 2, 3), go.transform.position);
        // The shake moves x and y only; z stays at 3.
        Assert.Equal(3, go.transform.position.z);
        // After forty steps the 0.5-second shake has ended exactly at its start.
        for (int i = 0; i < 40; i++)
            EngineLoop.Step();
        Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
    }
}
