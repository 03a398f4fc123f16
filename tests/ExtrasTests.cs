/*
 * Checks, through the started program's commands, the self-test lines logged at start, the Cheats
 * panel's light toggles and resolution cycle, and the FPS counter. RainTests then steps EngineLoop
 * by hand to drive the rain package's demo script and looping audio.
 */
using System;
using System.IO;
using System.Linq;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rest of the scripts: the debug panel, the frame-rate counters and the self-tests.</summary>
public class ExtrasTests : StartTest
{
    [Fact]
    public void SelfTests_RunAtStart_TwentyPatternsLogged()
    {
        string log = Do("wait 0.1");
        // A pattern line is four 0 or 1 digits, two spaces and r: followed by a digit from 1 to 6,
        // e.g. 0110  r:3; exactly 20 such lines must appear.
        Assert.Equal(20, log.Split('\n').Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^[01]{4}  r:[1-6]$")));
    }

    [Fact]
    public void Cheats_TogglesLights_CyclesResolutions()
    {
        ToMainMenu();
        Do("click Settings", "wait 0.1");
        Assert.Contains("Cheats/Resolution: 1080 x 1920", Do("screen"));
        // Two clicks from 1080 x 1920 give 720 x 1280, and two more bring the width back to 1080.
        Do("click CycleResolutions", "click CycleResolutions");
        Assert.Contains("Cheats/Resolution: 720 x 1280", Do("screen"));
        Do("click CycleResolutions", "click CycleResolutions");
        Assert.Equal(1080, UnityEngine.Screen.width);
        var light = GameObject.Find("Light1");
        Do("click ToogleLight1");
        Assert.False(light.activeSelf);
        Do("click ToogleLight1");
        Assert.True(light.activeSelf);
    }

    [Fact]
    public void Fps_ShownEveryHalfSecond_ReportedOnTheFirstGameOnly()
    {
        ToMainMenu();
        Assert.Matches(@"HudCanvas/FPS: 60 FPS <size=24>\[60 - 60\]</size>", Do("wait 0.5", "screen"));
        // First_time_fps is not logged within 2.9 s of Play, but it is logged by 3.1 s.
        string log = Do("click Play", "wait 2.9");
        Assert.DoesNotContain("First_time_fps", log);
        Assert.Contains("First_time_fps", Do("wait 0.2"));
        // The next start, after a first game, has it off.
        Restart();
        ToMainMenu();
        Assert.Null(GameObject.Find("FPSReporter"));
    }

}

/// <summary>The rain package's own code, through its public calls.</summary>
public class RainTests : GameTest
{
    [Fact]
    public void DemoScript_ArrowsPanTheCamera_SliderSetsRain_ToggleSetsCollisions()
    {
        var cam = new GameObject("cam") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var go = new GameObject("demo");
        var demo = go.AddComponent<DemoScript2D>();
        demo.RainScript = go.AddComponent<RainScript2D>();
        // At 1080 x 1920 a view 10 high is 5.625 wide; a tenth of that is 0.5625, which the camera
        // reaches after the 60 steps, one second here.
        Input.KeyDown(KeyCode.RightArrow);
        for (int i = 0; i < 60; i++)
            EngineLoop.Step();
        // A tenth of the view's width (10 high at 1080 x 1920) per second.
        Assert.Equal(0.5625f, cam.transform.position.x, 2);
        demo.RainSliderChanged(0.7f);
        Assert.Equal(0.7f, demo.RainScript.RainIntensity);
        demo.CollisionToggleChanged(true);
        // ~0 sets every layer bit; turning collisions off clears the mask to 0.
        Assert.Equal(~0, (int)demo.RainScript.CollisionMask);
        demo.CollisionToggleChanged(false);
        Assert.Equal(0, (int)demo.RainScript.CollisionMask);
    }

    [Fact]
    public void LoopingAudio_FadesToTarget_StopsAtSilence()
    {
        var go = new GameObject("rain");
        var looping = new LoopingAudioSource(go.AddComponent<Rotate>(), new AudioClip("rain"));
        looping.Play(0.5f);
        Assert.True(looping.AudioSource.isPlaying);
        for (int i = 0; i < 600; i++) {
            EngineLoop.Step();
            looping.Update();
        }
        Assert.InRange(looping.AudioSource.volume, 0.49f, 0.5f);
        looping.Stop();
        // The loop is capped at 20000 steps, so a source that never falls silent fails the assert
        // instead of looping forever.
        for (int i = 0; i < 20000 && looping.AudioSource.isPlaying; i++) {
            EngineLoop.Step();
            looping.Update();
        }
        Assert.False(looping.AudioSource.isPlaying);
    }
}
