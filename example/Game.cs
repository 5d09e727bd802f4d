// The host's part of Unity for this game: it builds the scenes (Scenes.cs, GameScene.cs), runs the frames
// and turns typed commands into the player's keys, clicks and waits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Game
{
    /// <summary>
    /// Every frame advances the clock by this fixed step, so "wait 2" runs Math.Round(2 / (1/30)) =
    /// 60 frames, and "wait 0.01" rounds 0.3 down to no frames at all.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>
    /// Set by the quit command or, through Quit, by Application.quitting; Frames stops running
    /// frames once it is true, and Program stops reading lines.
    /// </summary>
    public static bool quit;

    /// <summary>
    /// The order matters. It resets state, centres the mouse at (960, 540) on the 1920 by 1080
    /// screen, and hooks quitting once, where the removal keeps a second Start from hooking it
    /// twice. It sets sceneBuilder before Load, since PlayerLoop.LoadScene calls it.
    /// </summary>
    public static void Start()
    {
        quit = false;
        Time.timeScale = 1f;
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Application.quitting -= Quit;
        Application.quitting += Quit;
        PlayerLoop.sceneBuilder = Build;
        Load("MainMenu");
    }

    static void Quit() => quit = true;

    public static void Load(string scene) => PlayerLoop.LoadScene(scene);

    static void Build(string scene)
    {
        // Name lookups see only the scene being built; PlayerLoop.LoadScene has already destroyed
        // the previous scene's objects before calling here.
        objects.Clear();
        switch (scene)
        {
            case "MainMenu": MainMenu(); break;
            case "Intro": Intro(); break;
            case "Customized Angel": GameScene(); break;
            case "TrueEnding": TrueEnding(); break;
            // An unknown name builds nothing, yet the scene is still announced and its empty first
            // frame still runs.
            default: Console.WriteLine("No scene " + scene); break;
        }
        Console.WriteLine("Scene " + scene);
        Frames(1); // the scene's first frame: every script starts before the player's input
    }

    public static void Run(string line)
    {
        // Runs of spaces collapse, and arg rejoins everything after the command with single
        // spaces, so names such as "Note 3" survive.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = string.Join(" ", words.Skip(1));
        try
        {
            switch (words[0])
            {
                // Enum.TryParse here is case-sensitive: "key W" presses W, while "key w" matches
                // no case and is reported as an unknown command.
                case "key" when Enum.TryParse(arg, out KeyCode key):
                    Input.PressKey(key);
                    Frames(1);
                    break;
                case "click": Click(arg); break;
                case "rclick":
                    Input.PressMouseButton(1);
                    Frames(1);
                    break;
                // Only moves the pointer; no frame runs until a later command presses or waits.
                case "mouse" when words.Length == 3:
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    break;
                case "scroll" when words.Length == 2:
                    Input.Scroll(Number(words[1]));
                    Frames(1);
                    break;
                case "button": PressButton(arg); break;
                // The last word is the value and the words between are the name: "slider Volume
                // 0.5" sets the slider on Volume to 0.5.
                case "slider" when words.Length >= 3:
                    var slider = Shown<Slider>(string.Join(" ", words.Skip(1).SkipLast(1)));
                    if (slider == null) return;
                    slider.value = Number(words[^1]);
                    Frames(1);
                    break;
                case "wait" when words.Length == 2:
                    Frames((int)Math.Round(Number(words[1]) / FrameTime));
                    break;
                case "look":
                    if (arg == "") Look();
                    else LookAt(arg);
                    break;
                case "quit": quit = true; break;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
        }
        catch (FormatException)
        {
            Console.WriteLine("Not a number in: " + line);
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++) PlayerLoop.RunFrame(FrameTime);
    }

    static GameObject Named(string name)
    {
        // When names repeat, the object made last wins.
        var found = objects.LastOrDefault(g => g != null && g.name == name);
        if (found == null) Console.WriteLine("No object named " + name);
        return found;
    }

    static T Shown<T>(string name) where T : Component
    {
        var found = Named(name);
        if (found == null) return null;
        // A hidden object, or one without a T, gives null with a message, so buttons on a closed
        // panel cannot be pressed.
        if (found.activeInHierarchy && found.GetComponent<T>() != null) return found.GetComponent<T>();
        Console.WriteLine(name + " is not shown");
        return null;
    }

    static void PressButton(string name)
    {
        var button = Shown<Button>(name);
        if (button == null) return;
        // Calls the listeners directly, with no pointer event, then runs a frame so their effects
        // show.
        button.onClick.Invoke();
        Frames(1);
    }

    static Camera Top => Camera.allCameras.FirstOrDefault();

    /// <summary>
    /// Assumes an orthographic camera on a 16:9 screen and ignores z. With a size of 5, x must be
    /// within 8.89 and y within 5 of the camera. A null camera sees nothing.
    /// </summary>
    static bool InView(Camera camera, Vector3 position) => camera != null &&
        Math.Abs(position.x - camera.transform.position.x) <= camera.orthographicSize * 16f / 9f &&
        Math.Abs(position.y - camera.transform.position.y) <= camera.orthographicSize;

    // A left press where the camera on top shows the object.
    static void Click(string name)
    {
        var target = Named(name);
        if (target == null) return;
        if (!target.activeInHierarchy || !InView(Top, target.transform.position))
        {
            Console.WriteLine(name + " is not in view");
            return;
        }
        // The pointer moves to the object's screen point, so the next frame sends the mouse-down
        // from there.
        Input.mousePosition = Top.WorldToScreenPoint(target.transform.position);
        Input.PressMouseButton(0);
        Frames(1);
    }

    static bool IsUi(GameObject g)
    {
        // Walks up to the root: an object counts as UI when its root is named Canvas, as every
        // scene's UI root is.
        var t = g.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject.name == "Canvas";
    }

    /// <summary>
    /// Shown only when faded, with up to two decimals: 0.5 gives " (alpha 0.5)", and 1 gives
    /// nothing.
    /// </summary>
    static string Alpha(float alpha) => alpha < 1f ? $" (alpha {alpha:0.##})" : "";

    static string Describe(GameObject g)
    {
        var parts = new List<string>();
        // Adds one part per component, in the object's own order. Empty text, invisible images and
        // sprites, and silent sources add nothing, so an object with none of these describes as
        // empty.
        foreach (var c in g.GetComponents<Component>())
        {
            switch (c)
            {
                case Button: parts.Add("[button]"); break;
                case Slider s: parts.Add("slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                case Text t when t.text != "": parts.Add($"\"{t.text}\""); break;
                case TextMeshProUGUI t when t.text != "": parts.Add($"\"{t.text}\""); break;
                case RawImage: parts.Add("video screen"); break;
                case Image i when i.color.a > 0f: parts.Add((i.sprite != null ? i.sprite.name : "blank") + Alpha(i.color.a)); break;
                // Visible alpha is the renderer's times its material's: 0.5 and 0.5 show as alpha
                // 0.25.
                case SpriteRenderer r when r.sprite != null && r.color.a * r.material.color.a > 0f: parts.Add(r.sprite.name + Alpha(r.color.a * r.material.color.a)); break;
                case VideoPlayer v when v.isPlaying: parts.Add("playing video " + v.clip.name); break;
                case AudioSource a when a.isPlaying: parts.Add("playing sound " + (a.clip != null ? a.clip.name : "")); break;
                case CanvasGroup cg: parts.Add($"alpha {cg.alpha:0.##}"); break;
            }
        }
        return string.Join(", ", parts);
    }

    // What the player sees: the camera on top, the world objects in its view, the UI shown, videos and sounds.
    static void Look()
    {
        var top = Top;
        Console.WriteLine("Scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        if (top != null) Console.WriteLine($"Camera {top.name} at {(Vector2)top.transform.position}");
        foreach (var g in objects.Where(g => g != null && g.activeInHierarchy))
        {
            var text = Describe(g);
            // An object is listed when it has something to describe and is UI, is in the top
            // camera's view, or has no Renderer, so off-screen sounds and videos still show.
            if (text != "" && (IsUi(g) || InView(top, g.transform.position) || g.GetComponent<Renderer>() == null))
                Console.WriteLine($"  {g.name}: {text}");
        }
    }

    static void LookAt(string name)
    {
        var g = Named(name);
        if (g == null) return;
        // Reports hidden objects too, unlike Click and PressButton.
        Console.WriteLine($"{g.name}: {(g.activeInHierarchy ? "shown" : "hidden")}, position {g.transform.position}, scale {g.transform.localScale}");
        var text = Describe(g);
        if (text != "") Console.WriteLine("  " + text);
        foreach (var c in g.GetComponents<Component>())
        {
            if (c is Text t) Console.WriteLine($"  colour {t.color}");
            if (c is Camera cam) Console.WriteLine($"  camera {(cam.enabled ? "on" : "off")}, field of view {cam.fieldOfView:0.##}");
            if (c is CanvasRenderer cr) Console.WriteLine($"  alpha {cr.GetAlpha():0.##}");
        }
        // A screen position is given only for shown world objects that the top camera sees.
        if (!IsUi(g) && g.activeInHierarchy && InView(Top, g.transform.position))
            Console.WriteLine($"  seen at screen {(Vector2)Top.WorldToScreenPoint(g.transform.position)}");
    }
}
