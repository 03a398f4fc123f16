// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, SystemInfo (with its
// UnityEngine.Rendering device type), Input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * scale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            scale = 1;
            time = unscaledTime = deltaTime = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogError(object message) { Log("Error: " + message); }
        /// <summary>The exception and where it was thrown, without the engine's frames.</summary>
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            LogError(exception.GetType().Name + ": " + exception.Message + " " + at);
        }
    }

    public enum SystemLanguage { English, Russian, Unknown }

    public static class Application
    {
        /// <summary>
        /// This is always English here, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// This only prints the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static Resolution currentResolution
        {
            // The refresh rate is fixed at 60 here rather than read from the display.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

        /// <summary>
        /// The fullscreen flag is ignored, and only the stored width and height change.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() { width = 1080; height = 1920; }

        static Screen() { Reset(); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// graphicsDeviceType, systemMemorySize and deviceModel return fixed values here, where
        /// Unity reads them from the device.
        /// </summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.OpenGLES3; } }
        public static int systemMemorySize { get { return 4096; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode { Escape, LeftArrow, RightArrow, UpArrow }

    /// <summary>The start feeds the finger and the keys; each frame takes one finger event.</summary>
    public static class Input
    {
        static Queue<Tuple<TouchPhase, Vector2>> fingerEvents = new Queue<Tuple<TouchPhase, Vector2>>();
        static bool fingerDown;
        static Touch touch;
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressedBeforeFrame = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static int touchCount { get { return fingerDown ? 1 : 0; } }
        /// <summary>
        /// The index is ignored and the single touch comes back even with no finger down, where
        /// Unity throws for an index outside touchCount.
        /// </summary>
        public static Touch GetTouch(int index) { return touch; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static void FingerDown(Vector2 position) { fingerEvents.Enqueue(Tuple.Create(TouchPhase.Began, position)); }
        public static void FingerMove(Vector2 position) { fingerEvents.Enqueue(Tuple.Create(TouchPhase.Moved, position)); }
        public static void FingerUp() { fingerEvents.Enqueue(Tuple.Create(TouchPhase.Ended, touch.position)); }
        public static void KeyDown(KeyCode key)
        {
            held.Add(key);
            pressedBeforeFrame.Add(key);
        }
        public static void KeyUp(KeyCode key) { held.Remove(key); }

        internal static void BeginFrame()
        {
            if (touch.phase == TouchPhase.Ended)
                fingerDown = false;
            pressed = pressedBeforeFrame;
            pressedBeforeFrame = new HashSet<KeyCode>();
            touch.deltaPosition = Vector2.zero;
            if (fingerEvents.Count > 0) {
                Tuple<TouchPhase, Vector2> e = fingerEvents.Dequeue();
                if (e.Item1 == TouchPhase.Began || fingerDown) {
                    touch.deltaPosition = e.Item1 == TouchPhase.Began ? Vector2.zero : e.Item2 - touch.position;
                    touch.phase = e.Item1;
                    touch.position = e.Item2;
                    fingerDown = true;
                }
            } else if (fingerDown) {
                touch.phase = TouchPhase.Stationary;
            }
        }

        internal static void Reset()
        {
            fingerEvents.Clear();
            fingerDown = false;
            touch = new Touch();
            held.Clear();
            pressedBeforeFrame.Clear();
            pressed.Clear();
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES3, Vulkan }
}
