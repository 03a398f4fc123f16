// Builds what the game's scenes would hold: the game's scripts on objects,
// their inspector fields set and their buttons wired; art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameStart
{
    public static partial class Scenes
    {
        /// <summary>
        /// Holds every object made by Panel. IsPanel checks membership, and Register clears the
        /// list so panels from an earlier registration no longer count.
        /// </summary>
        static List<GameObject> panels = new List<GameObject>();

        /// <summary>
        /// Binds scene indices 0, 1 and 2 to their builders, after emptying the panel list.
        /// </summary>
        public static void Register()
        {
            panels.Clear();
            EngineLoop.RegisterScene(0, BuildLoading);
            EngineLoop.RegisterScene(1, BuildGame);
            EngineLoop.RegisterScene(2, BuildLeagueTest);
        }

        /// <summary>A menu or pop-up, as `screen` lists them.</summary>
        public static bool IsPanel(GameObject go) { return panels.Contains(go); }

        // ---- building blocks ----

        static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
        {
            GameObject go = new GameObject(name);
            // The object is parented with worldPositionStays false and then given localPosition,
            // so position is relative to the parent, or a world position when there is none.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

        static GameObject Ui(string name, Transform parent, bool active = true)
        {
            // A RectTransform is added at creation so the object lays out as UI; no position is
            // set here.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>A menu or pop-up: starts hidden unless active.</summary>
        static GameObject Panel(string name, Transform parent, bool active = false)
        {
            // A panel starts inactive by default and is recorded for IsPanel.
            GameObject go = Ui(name, parent, active);
            panels.Add(go);
            return go;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(Ui(name, parent));
            t.text = text;
            return t;
        }

        static Button Btn(string name, Transform parent, Object target, string method)
        {
            // Every button gets an Image. With a null target no persistent listener is added, and
            // the caller wires onClick in code, as the settings and store builders do.
            Button b = Add<Button>(Ui(name, parent));
            Add<Image>(b.gameObject);
            if (target != null)
                b.onClick.AddPersistentListener(target, method);
            return b;
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger, string tag = null, int layer = 0)
        {
            BoxCollider c = Add<BoxCollider>(go);
            c.size = size;
            c.isTrigger = trigger;
            // The tag changes only when one is given, but the layer is always written, so a call
            // without a layer puts the object on layer 0.
            if (tag != null)
                go.tag = tag;
            go.layer = layer;
            return c;
        }

        // ---- scene 0: loading ----

        static void BuildLoading()
        {
            GameObject canvas = Ui("LoadingCanvas", null);
            Add<Canvas>(canvas);
            GameObject loading = Obj("Loading");
            // The consent manager and the scene switch share one object; GotoNextScene is set to
            // scene 1 with a time of 0.5.
            GDPRManager gdpr = Add<GDPRManager>(loading);
            GotoNextScene next = Add<GotoNextScene>(loading);
            next.NextScene = 1;
            next.time = 0.5f;
            // The consent panel is a Panel left at its default, so it starts hidden.
            gdpr.gdprPanel = Panel("ConsentPanel", canvas.transform);
            Label("Question", gdpr.gdprPanel.transform, "Can we use your data to show ads that suit you?");
            Btn("Consent", gdpr.gdprPanel.transform, gdpr, "OnConsentClick");
            Btn("Dissent", gdpr.gdprPanel.transform, gdpr, "OnDissentClick");

            GameObject sound = Obj("SoundManager");
            SoundManager sm = Add<SoundManager>(sound);
            sm.playerCollision = new AudioClip("collision");
            sm.coin = new AudioClip("coin");
            sm.odometr = new AudioClip("odometr");
            sm.button = new AudioClip("button");
            sm.laneChange = new AudioClip("laneChange");
            sm.grom = new AudioClip("grom");
            sm.menuMusic = new AudioClip("menuMusic");
            sm.gameMusic = new AudioClip("gameMusic");
            sm.rainSound = new AudioClip("rain");
            sm.snowSound = new AudioClip("snow");
            // Four audio sources are added; index 2 of GetComponents is the one given the engine
            // clip.
            for (int i = 0; i < 4; i++)
                Add<AudioSource>(sound);
            // The engine source hums muted until a run starts.
            AudioSource engine = sound.GetComponents<AudioSource>()[2];
            engine.clip = new AudioClip("engine");
            engine.mute = true;
            // The engine clip is started while muted, so it is already running and only needs
            // unmuting.
            engine.Play();
            Add<Purchaser>(Obj("Purchaser"));
            Add<AdProvider>(Obj("AdProvider"));
            Add<FirebaseCheckDependencies>(Obj("FirebaseCheckDependencies"));
            Add<SoomlaInit>(Obj("SoomlaInit"));
            Add<SocialProvider>(Obj("SocialProvider"));
            BuildLoadingTests();
        }
    }
}
