using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameStart;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A fresh install started as the phone would, driven with the commands a person types.</summary>
public abstract class StartTest : GameTest
{
    protected StartTest()
    {
        Restart();
    }

    /// <summary>A new start of the program on this test's prefs, some set first (key, value, ...) as earlier runs
    /// would have left them.</summary>
    protected void Restart(params string[] keysAndValues)
    {
        FreshInstall();
        for (int i = 0; i < keysAndValues.Length; i += 2)
            PlayerPrefs.SetString(keysAndValues[i], keysAndValues[i + 1]);
        Commands.Begin(prefs);
    }

    /// <summary>Clears what the game keeps in statics during play and a new process wouldn't have.</summary>
    static void FreshInstall()
    {
        Set(typeof(SoomlaStore), "Initialized", false);
        Set(typeof(RateUsManager), "sessionGameIndex", 0);
        Set(typeof(Storage), "townIndexCahce", -1);
        Set(typeof(Storage), "swipeLengthCache", -1);
        Set(typeof(PlayerControls), "alternativeControls", false);
        Set(typeof(ScoreManager), "score", 0f);
        // A new process: the same random numbers, so each test drives the same traffic.
        UnityEngine.Random.InitState(1);
    }

    static void Set(Type type, string name, object value)
    {
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        FieldInfo field = type.GetField(name, all);
        if (field != null)
            field.SetValue(null, value);
        else
            type.GetProperty(name, all).SetValue(null, value);
    }

    /// <summary>Types the lines; returns what the program printed meanwhile.</summary>
    protected static string Do(params string[] lines)
    {
        return Printed(() => {
            foreach (string line in lines)
                Commands.Execute(line);
        });
    }

    protected static string Screen() { return Do("screen"); }

    /// <summary>The first line of `screen`: the menus and pop-ups shown.</summary>
    protected static string Menus() { return Screen().Split('\n')[0]; }

    protected static bool Shows(string menu) { return Menus().Split(' ', ',').Contains(menu); }

    /// <summary>The texts `screen` prints under a path prefix.</summary>
    protected static List<string> Texts(string prefix)
    {
        return Screen().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToList();
    }

    /// <summary>The number the HUD odometer shows, its digits read off `screen`.</summary>
    protected static int Odometer()
    {
        List<string> texts = Texts("HudCanvas/Odometr/Digit");
        // Each digit prints its next and its current text; Digit0 is the ones.
        return int.Parse(string.Concat(Enumerable.Range(0, texts.Count / 2).Select(i => texts[2 * i + 1]).Reverse()));
    }

    /// <summary>Past the consent panel and the league invitation to the main menu; returns what was printed.</summary>
    protected static string ToMainMenu() { return Do("wait 2", "click Consent", "wait 2", "click Close"); }

    /// <summary>Restarts, some prefs set first (see Restart), on to the main menu; returns what was printed.</summary>
    protected string StartGame(params string[] keysAndValues)
    {
        Restart(keysAndValues);
        return ToMainMenu();
    }

    protected static void StartRun()
    {
        ToMainMenu();
        Do("click Play", "click StandardControls", "click Close");
    }

    protected static GameObject Player { get { return GameObject.Find("PlayerCar(Clone)"); } }
    protected static float PlayerX { get { return Player.transform.position.x; } }
    protected static bool Dead { get { return Player.GetComponent<HitManager>().hasBeenHit; } }
    protected static float Score { get { return ScoreManager.score; } }
    protected static int Balance(string id = Coins) { return StoreInventory.GetItemBalance(id); }

    /// <summary>The first object of the scene, active or not, named so (under a parent named so).</summary>
    protected static GameObject Find(string name, string parent = null)
    {
        return EngineLoop.SceneObjects().First(go => go.name == name && (parent == null || go.transform.parent.name == parent));
    }

    protected static string Text(string name, string parent = null) { return Find(name, parent).GetComponent<Text>().text; }
    protected static T Menu<T>() where T : Component { return Find("Menu").GetComponent<T>(); }
    protected static AudioSource Source(int i) { return SoundManager.Instance.GetComponents<AudioSource>()[i]; }

    protected static List<GameObject> Cars()
    {
        return EngineLoop.SceneObjects().Where(g => g.CompareTag("Car") && g.transform.parent != null && g.transform.parent.name == "Cars").ToList();
    }

    /// <summary>Runs frames, a tenth of a second at a time, until the condition holds or seconds pass.</summary>
    protected static bool Until(Func<bool> done, float seconds, float step = 0.1f)
    {
        for (float t = 0; t < seconds && !done(); t += step)
            Do("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return done();
    }

    /// <summary>Full throttle into the traffic ahead.</summary>
    protected static void Crash()
    {
        Do("touch 540 900");
        Assert.True(Until(() => Dead, 30), "no crash");
        Do("release");
    }

    /// <summary>Drives like a careful player until the condition holds: on while the gap to the car ahead is more than it takes to stop.</summary>
    protected static void DriveCarefully(Func<bool> done, float seconds)
    {
        bool touching = false;
        float lastX = PlayerX;
        Until(() => {
            if (Dead || done())
                return true;
            Bounds player = Player.GetComponent<Collider>().bounds;
            float v = (player.center.x - lastX) / EngineLoop.FrameTime, gap = Cars().Select(c => c.GetComponent<Collider>().bounds)
                .Where(b => Mathf.Abs(b.center.z - player.center.z) < 1 && b.center.x > player.center.x)
                .Select(b => b.min.x - player.max.x).DefaultIfEmpty(1000).Min();
            lastX = player.center.x;
            bool on = gap > 0.7f + v * v / 36 + v / 20;
            if (on != touching)
                Do(on ? "touch 540 900" : "release");
            touching = on;
            return false;
        }, seconds, EngineLoop.FrameTime);
        if (touching)
            Do("release");
        Assert.False(Dead, "crashed driving carefully at x " + PlayerX);
    }

    /// <summary>Full throttle past a score on a clear road, then back into the traffic until the crash.</summary>
    protected static void CrashAfter(float score)
    {
        Traffic(false);
        Do("touch 540 900");
        Assert.True(Until(() => Score > score, 20), "score " + Score);
        Traffic(true);
        Crash();
    }
}
