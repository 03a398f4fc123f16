// The commands a person types (see README): each one is what a finger, a key or the league
// server does; frames run only in wait, hold and key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    /// <summary>
    /// Begin must run before any Execute. Execute takes one typed line; Run maps its first word to
    /// an action. A command that finds no target prints its own message and still counts as done.
    /// </summary>
    public static class Commands
    {
        /// <summary>A fresh player on the prefs in prefsFile: the scenes registered and scene 0 loaded.</summary>
        public static void Begin(string prefsFile)
        {
            // The loop is reset and the prefs file opened before the scenes register. LoadScene(0)
            // comes last because it needs the scenes registered on the line before.
            EngineLoop.Reset();
            PlayerPrefs.Open(prefsFile);
            Scenes.Register();
            EngineLoop.LoadScene(0);
        }

        public static void Execute(string line)
        {
            // Splitting on spaces and dropping empty entries turns "  wait   2 " into ["wait",
            // "2"]. A blank line gives no parts and is ignored.
            string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return;
            try {
                // Run returns false only when the command word is unknown, so "can't do" always
                // means an unrecognised command.
                if (!Run(parts[0], parts.Skip(1).ToArray(), line.Trim()))
                    Console.WriteLine("can't do: " + line.Trim());
            } catch (FormatException) {
                Console.WriteLine("bad number in: " + line.Trim());
            } catch (Exception e) {
                Console.WriteLine("failed: " + line.Trim() + ": " + e.Message);
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same under any system locale. "0,5" throws
        /// FormatException.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static bool Run(string command, string[] args, string line)
        {
            switch (command) {
                case "wait":
                // wait and hold are the same command.
                case "hold":
                    Wait(Number(args[0]));
                    return true;
                case "click":
                    return Click(args[0]);
                case "touch":
                    Input.FingerDown(new Vector2(Number(args[0]), Number(args[1])));
                    return true;
                case "drag":
                    Input.FingerMove(new Vector2(Number(args[0]), Number(args[1])));
                    return true;
                case "release":
                    Input.FingerUp();
                    return true;
                // An unknown key name prints a message and returns true, so nothing is pressed.
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(args[0], out key)) {
                        Console.WriteLine("no such key: " + args[0]);
                        return true;
                    }
                    Input.KeyDown(key);
                    // The key is held for at least one frame: "key Space 0" waits FrameTime, which
                    // rounds to 1 frame.
                    Wait(Math.Max(Number(args[1]), EngineLoop.FrameTime));
                    Input.KeyUp(key);
                    return true;
                case "type":
                    // The text is everything after the field name, with its inner spaces kept,
                    // which the split would lose. For "type NameField Bob Smith" it is "Bob
                    // Smith". Searching from command.Length skips a match inside the command word.
                    return Type(args[0], line.Substring(line.IndexOf(args[0], command.Length) + args[0].Length).Trim());
                case "screen":
                    Screen();
                    return true;
                case "db":
                    // The path is args[0] and the JSON is the rest of the line, so the JSON may
                    // contain spaces.
                    string json = line.Substring(line.IndexOf(args[0], command.Length) + args[0].Length).Trim();
                    EngineLoop.Run(() => Firebase.Database.FirebaseDatabase.DefaultInstance.GetReference(args[0]).SetValueAsync(Firebase.Database.FirebaseDatabase.ParseJson(json)));
                    return true;
                case "quit":
                    // Both Wait's frame loop and Program's read loop check this flag.
                    EngineLoop.QuitRequested = true;
                    return true;
            }
            return false;
        }

        /// <summary>Lets seconds of game time pass, frame by frame, until the game quits.</summary>
        public static void Wait(float seconds)
        {
            // The frame count is rounded. With a FrameTime of 0.02, 0.5 s gives 25 frames and
            // 0.005 s gives 0, so a wait shorter than half a frame runs nothing.
            int frames = Mathf.RoundToInt(seconds / EngineLoop.FrameTime);
            // If a frame sets QuitRequested, the wait stops early.
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
                EngineLoop.Step();
        }

        /// <summary>Active and not under a disabled canvas: what a person sees and can tap.</summary>
        static bool Shown(GameObject go)
        {
            // activeInHierarchy already covers inactive parents. The walk below adds disabled
            // Canvas components, which hide a subtree without deactivating it.
            if (!go.activeInHierarchy)
                return false;
            // The walk starts at the object itself, so its own Canvas counts too.
            for (Transform t = go.transform; t != null; t = t.parent) {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                    return false;
            }
            return true;
        }

        static GameObject Active(string name)
        {
            // With several shown objects of the same name, the first in SceneObjects order wins.
            return EngineLoop.SceneObjects().FirstOrDefault(go => go.name == name && Shown(go));
        }

        static bool Click(string name)
        {
            // Among the shown objects with this name, this takes the first whose Button, or else
            // Toggle, is enabled and interactable. Several "Back" buttons can coexist as long as
            // one is shown.
            Selectable button = EngineLoop.SceneObjects().Where(go => go.name == name && Shown(go))
                .Select(go => go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>()).FirstOrDefault(b => b != null && b.enabled && b.interactable);
            // Returning true keeps Execute from also printing "can't do".
            if (button == null) {
                Console.WriteLine("no active button named " + name);
                return true;
            }
            Toggle toggle = button as Toggle;
            // A tapped toggle turns on in its group, else it flips.
            EngineLoop.Run(() => { if (toggle == null) ((Button)button).onClick.Invoke(); else toggle.isOn = toggle.group != null || !toggle.isOn; });
            return true;
        }

        static bool Type(string name, string text)
        {
            GameObject go = Active(name);
            // Active returns null when no shown object has the name, so both null cases end in the
            // same message.
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null) {
                Console.WriteLine("no active input field named " + name);
                return true;
            }
            EngineLoop.Run(() => field.text = text);
            return true;
        }

        static string PathOf(Transform t)
        {
            // The path is built by recursion from the root, e.g. "MenuCanvas/LoseMenu/Score".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>The active menus and pop-ups, the active buttons, the active texts.</summary>
        public static void Screen()
        {
            // Visibility is computed once, and the list is reused for all three listings.
            List<GameObject> all = EngineLoop.SceneObjects().Where(Shown).ToList();
            Console.WriteLine("menus: " + string.Join(", ", all.Where(go => Scenes.IsPanel(go)).Select(go => go.name)));
            // Unlike Click, this listing checks only interactable, not enabled.
            Console.WriteLine("buttons: " + string.Join(", ", all.Where(go => (go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>()) is Selectable s && s.interactable).Select(go => go.name)));
            foreach (GameObject go in all) {
                Text text = go.GetComponent<Text>();
                // Disabled and empty texts are skipped.
                if (text != null && text.enabled && text.text != "")
                    Console.WriteLine(PathOf(go.transform) + ": " + text.text);
            }
        }
    }
}
