// The scenes, built in code as Unity would load them: every field a script reads is set as the scene sets it,
// private [SerializeField] ones too, and buttons and sliders get the listeners the scene gives them.
// Art is a blank placeholder named after what it shows; dialogues have placeholder subtitles and short clips.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Game
{
    /// <summary>
    /// Every object Obj makes, in order of creation. Game's name lookups and Look read this list,
    /// and Build clears it before each scene.
    /// </summary>
    static readonly List<GameObject> objects = new List<GameObject>();

    static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, z);
        // A null parent leaves the object at the root.
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        objects.Add(g);
        return g;
    }

    // Adds a component and sets its fields by name, as the scene's serialized values are set.
    static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        var component = g.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    /// <summary>
    /// Fields are tried before properties, public or not. A name that matches neither makes
    /// GetProperty give null, and the call throws. The target is returned so that boxed structs
    /// come back with their values.
    /// </summary>
    static object Set(object target, params (string field, object value)[] fields)
    {
        const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var (field, value) in fields)
        {
            var info = target.GetType().GetField(field, any);
            if (info != null) info.SetValue(target, value);
            else target.GetType().GetProperty(field, any).SetValue(target, value);
        }
        return target;
    }

    /// <summary>
    /// A blank sprite that carries only its name.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Mono at 44100 Hz, so 0.5 seconds gives 22050 samples and 3 seconds gives 132300.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// T must be a struct nested in a type that also nests SubtitleSegment. The dialogue gets a
    /// three-second clip and two one-second segments, such as "Melanie on the phone (1/2)" and
    /// "(2/2)".
    /// </summary>
    static T Dialogue<T>(string speaker) where T : struct
    {
        var segmentType = typeof(T).DeclaringType.GetNestedType("SubtitleSegment");
        var segments = Array.CreateInstance(segmentType, 2);
        for (int i = 0; i < 2; i++)
            segments.SetValue(Set(Activator.CreateInstance(segmentType), ("text", $"{speaker} ({i + 1}/2)"), ("displayTime", 1f)), i);
        // new T() is boxed, filled through Set and then unboxed, because fields set on an unboxed
        // copy would be lost.
        return (T)Set(new T(), ("audioClip", Clip(speaker, 3f)), ("subtitleSegments", segments));
    }

    /// <summary>
    /// Unlike Ui, this adds no CanvasRenderer or image: the object holds only the Button.
    /// </summary>
    static GameObject UiButton(string name, GameObject parent, UnityAction onClick, bool active = true)
    {
        var g = Obj(name, parent, active: active);
        Add<Button>(g).onClick.AddListener(onClick);
        return g;
    }

    static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component
    {
        var g = Obj(name, parent, active: active);
        // The CanvasRenderer goes on before the UI component.
        g.AddComponent<CanvasRenderer>();
        return g.AddComponent<T>();
    }

    static GameObject Panel(string name, GameObject parent, bool active = true) => Ui<Image>(name, parent, active).gameObject;

    /// <summary>
    /// The object starts active only when the video plays on awake, and the clip's length is the
    /// given number of seconds.
    /// </summary>
    static VideoPlayer Video(string name, double seconds, bool playOnAwake = false) =>
        Add<VideoPlayer>(Obj(name, active: playOnAwake), ("clip", new VideoClip { name = name, length = seconds }), ("playOnAwake", playOnAwake));

    /// <summary>
    /// A 60-second looping clip on an object named Music.
    /// </summary>
    static AudioSource Music(string name) => Add<AudioSource>(Obj("Music"), ("clip", Clip(name, 60f)), ("loop", true));

    static void MainMenu()
    {
        var canvas = Obj("Canvas");
        var ui = Add<UIButtons>(Obj("UIButtons"));
        var sound = Add<SoundManager>(Obj("SoundManager"));
        Music("menu music");

        var menu = Obj("MenuButtons", canvas);
        var settings = Panel("SettingsPanel", canvas, false);
        var volume = Ui<Slider>("Volume", settings);
        volume.onValueChanged.AddListener(_ => sound.Changevolume());
        UiButton("CloseSettings", settings, ui.CloseSettings);
        var controls = Panel("ControlPanel", canvas, false);
        Ui<Text>("ControlText", controls).text = "W/S: window and timeline, click: telescope, radio, phone, right click: back";
        UiButton("CloseControl", controls, ui.CloseControl);

        // resumeBTN and warningBTN, buttons that only the game scene has, get the MenuButtons
        // container here.
        Set(ui, ("titleUI", UiButton("Title", canvas, ui.DisableTitle)),
            ("palyBTN", UiButton("Play", menu, ui.PlayButton)), ("controlBTN", UiButton("Control", menu, ui.Control)),
            ("creditsBTN", UiButton("Credits", menu, ui.Credits)), ("settingsBTN", UiButton("Settings", menu, ui.Settings)),
            ("quitBTN", UiButton("Quit", menu, ui.QuitButton)), ("resumeBTN", menu), ("warningBTN", menu),
            ("settingsUI", settings), ("contorlUI", controls),
            ("creditsRawImage", Ui<RawImage>("VideoScreen", canvas)),
            ("creditsVideoPlayer", Video("credits", 5)), ("curtainVideoPlayer", Video("curtain", 2)));
        Set(sound, ("volumeSlider", volume));
    }

    static void Intro()
    {
        var canvas = Obj("Canvas");
        Ui<RawImage>("VideoScreen", canvas);
        // The intro video's object starts active and plays on awake, the only video built that
        // way.
        Add<IntroVideo>(Obj("IntroVideo"), ("introVideoPlayer", Video("intro", 4, true)));
    }

    static void TrueEnding()
    {
        var canvas = Obj("Canvas");
        var ending = Obj("TrueEndingSubtitle");
        Add<AudioSource>(ending, ("playOnAwake", false));
        var subtitle = Add<TrueEndingSubtitle>(ending);
        // Three Blue lines: the question, then the yes answer and the no answer. The video screen
        // and both answer buttons start hidden.
        Set(subtitle, ("subtitle", Ui<TextMeshProUGUI>("Subtitle", canvas)),
            ("dialogues", new[] { Dialogue<TrueEndingSubtitle.Dialogue>("Blue: will you try again?"),
                Dialogue<TrueEndingSubtitle.Dialogue>("Blue: yes, once more"), Dialogue<TrueEndingSubtitle.Dialogue>("Blue: no, it is over") }),
            ("tryAgainVideo", Video("try again", 3)), ("creditsVideo", Video("credits", 5)),
            ("rawImage", Ui<RawImage>("VideoScreen", canvas, false)),
            ("yesButton", UiButton("Yes", canvas, subtitle.PlayYesDialogue, false)),
            ("noButton", UiButton("No", canvas, subtitle.PlayNoDialogue, false)),
            ("loopBGM", Music("ending music")));
    }
}
