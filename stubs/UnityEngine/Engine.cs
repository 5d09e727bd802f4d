// Stand-in for Unity's engine, written from what the scripts under src/ and the example call; not Unity's code.
// The frame, time, input, the console, quitting, PlayerPrefs and scene loads. PlayerLoop is the host's side:
// the example builds each scene when asked and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Builds the named scene in code; set by the host.
        public static Action<string> sceneBuilder;

        public static void LoadScene(string name)
        {
            foreach (var gameObject in GameObject.scene.ToList()) gameObject.DestroyTree();
            SceneManagement.SceneManager.active = new SceneManagement.Scene(name);
            sceneBuilder(name);
        }

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            var behaviours = GameObject.scene.SelectMany(g => g.components).OfType<Behaviour>().ToList();
            if (Input.GetMouseButtonDown(0)) Camera.SendMouseDown(Input.mousePosition);
            foreach (var behaviour in behaviours)
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.EngineStart();
                }
            foreach (var behaviour in behaviours.OfType<MonoBehaviour>())
                if (behaviour.started && behaviour.isActiveAndEnabled) behaviour.SendMessage("Update");
            RunCoroutines(false);
            foreach (var behaviour in behaviours)
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.EngineTick(Time.unscaledDeltaTime);
            RunCoroutines(true);
            Input.Clear();
            var pending = SceneManagement.SceneManager.pending;
            SceneManagement.SceneManager.pending = null;
            if (pending != null) LoadScene(pending);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var behaviour in GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                foreach (var coroutine in behaviour.coroutines.ToList())
                    if (behaviour.coroutines.Contains(coroutine) && coroutine.Ready(endOfFrame)) coroutine.MoveNext();
                behaviour.coroutines.RemoveAll(c => c.done);
            }
        }
    }

    public static class Time
    {
        internal static double scaledTime;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        internal static float unscaledDeltaTime { get; private set; }
        public static float time => (float)scaledTime;
        internal static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            scaledTime += deltaTime;
        }
    }

    public enum KeyCode { A, C, D, S, W, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    // Each press lasts one frame; the host sets them before the frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static float scrollWheel;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons[button];
        /// <summary>
        /// Any axis other than the scroll wheel gives 0 in this stub, whereas Unity throws for an
        /// axis name it does not define and gives live values for defined axes such as
        /// "Horizontal".
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;

        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void PressMouseButton(int button) => buttons[button] = true;
        public static void Scroll(float delta) => scrollWheel = delta;

        internal static void Clear()
        {
            keys.Clear();
            Array.Clear(buttons);
            scrollWheel = 0f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080 in this stub, whereas Unity reports the size of the
        /// actual window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// In this stub, Quit only raises quitting, whereas a built Unity player also closes the
        /// application.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // Kept in a small file beside the program, so a value outlives it.
    public static class PlayerPrefs
    {
        public static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, float> Read() => !File.Exists(path) ? new Dictionary<string, float>() :
            File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static float GetFloat(string key) => Read().TryGetValue(key, out var value) ? value : 0f;

        public static void SetFloat(string key, float value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        internal static string pending;

        // As in Unity, the load happens at the end of the frame.
        public static void LoadScene(string sceneName) => pending = sceneName;
        public static Scene GetActiveScene() => active;
    }
}
