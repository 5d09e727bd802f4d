// The game scene "Customized Angel", built in code: every game script, joined as their fields and Find calls expect.
// Room, telescope, radio and timeline are apart in the world, each seen through its own camera.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Game
{
    /// <summary>
    /// The names of the eight sprite fields on NPCTimeEvent.NPC, set by reflection. Index i gets
    /// the art "&lt;who&gt; state i+1", so Melanie's stateOneSprite is "Melanie state 1".
    /// </summary>
    static readonly string[] stateSprites = { "stateOneSprite", "stateTwoSprite", "stateThreeSprite", "stateFourSprite",
        "stateFiveSprite", "stateSixSprite", "stateSevenSprite", "stateEightSprite" };

    /// <summary>
    /// Depth also decides whether the camera starts enabled: only a depth above 0 turns it on, so
    /// of the four cameras below only the main one (depth 1) starts on.
    /// </summary>
    static Camera SceneCamera(string name, float x, float y, float z, float size, float depth = 0f) =>
        Add<Camera>(Obj(name, null, x, y, z), ("orthographicSize", size), ("depth", depth), ("enabled", depth > 0f));

    /// <summary>
    /// Each world object gets a sprite named after itself, which is the name Look and LookAt print.
    /// </summary>
    static GameObject Thing(string name, float x, float y, float z = 0f, bool active = true, GameObject parent = null)
    {
        var g = Obj(name, parent, x, y, z, active);
        Add<SpriteRenderer>(g, ("sprite", Art(name)));
        return g;
    }

    /// <summary>
    /// The 2D box is centred on the object, with width and height in world units.
    /// </summary>
    static GameObject Clickable2D(string name, float x, float y, float width, float height)
    {
        var g = Thing(name, x, y);
        Add<BoxCollider2D>(g, ("size", new Vector2(width, height)));
        return g;
    }

    static Text Hint(string name, GameObject canvas, string text)
    {
        var hint = Ui<Text>(name, canvas, false);
        hint.text = text;
        return hint;
    }

    // A note on the timeline: faded in when revealed; a click shows its detail.
    static GameObject Note(string name, float x, float y, GameObject canvas, GameObject detailBackground, Camera timelineCamera)
    {
        // Notes start hidden and use a 3D BoxCollider of 1.2 by 1.2, unlike the room's clickables,
        // which use 2D boxes.
        var note = Thing(name, x, y, 0f, false);
        Add<BoxCollider>(note, ("size", new Vector3(1.2f, 1.2f, 1f)));
        var detail = Ui<TextMeshProUGUI>(name + " detail", canvas, false);
        detail.text = name + ": what was heard (placeholder)";
        Add<AudioClueDetail>(note, ("noteDetailBG", detailBackground), ("noteDetailText", detail), ("timelineCamera", timelineCamera));
        return note;
    }

    static void GameScene()
    {
        // The root must be named Canvas, because IsUi tells UI from world objects by that root
        // name.
        var canvas = Obj("Canvas");
        Music("game music");

        // Cameras: the room's on top; the telescope's where the tutorial looks for it (z = 0).
        var mainCamera = SceneCamera("Main Camera", 0f, 0f, -10f, 5f, 1f);
        // Under InView, size 7.5 spans x 36.6 to 63.3 and y −7.5 to 7.5, so Melanie at (50, 0) is
        // in view from the start while Blue at (30, 0) is not.
        var telescopeCamera = SceneCamera("TelescopeCamera", 49.98f, 0.01f, 0f, 7.5f);
        // The four channels at x 97 to 103 all fall within this camera's half-width of 8.89.
        var radioCamera = SceneCamera("RadioCamera", 100f, 0f, -10f, 5f);
        // The twelve radio notes lie at x 5 to 60, wider than this view's x 21.1 to 38.9, so only
        // Notes 5, 6 and 7 are in view until the camera moves.
        var timelineCamera = SceneCamera("TimelineCamera", 30f, -100f, -10f, 5f);

        // The room, seen by the main camera; the windows of the houses across the street.
        var playerRoom = Thing("PlayerRoom", 0f, 0f);
        // Sits at z 1, while the windows sit at z 0 at the same height of 3.5.
        var building = Thing("Building", 0f, 3.5f, 1f);
        // Windows run left to right at x −6, −2, 2 and 6 in the order Melanie, Yellow, Blue,
        // Green, the same order in which the window event's fields are filled below.
        var windows = new[] { "Melanie", "Yellow", "Blue", "Green" }.Select((who, i) => new WindowViewTimeEvent.Window
        {
            spriteRenderer = Thing(who + "Window", -6f + 4f * i, 3.5f).GetComponent<SpriteRenderer>(),
            atHome = Art(who + " at home"), outside = Art(who + " outside"),
        }).ToArray();
        var telescope = Clickable2D("telescope", -5f, -1f, 2f, 2f);
        var radio = Clickable2D("radio", 5f, -1f, 2f, 1.5f);
        var clock = Thing("clock", 0f, 0f);
        var table = Thing("table", 0f, -3f);
        var phone = Clickable2D("phone", 5f, -3.5f, 1.5f, 1f);

        // UI
        var clockText = Ui<Text>("Clock", canvas);
        // Local helper that makes a subtitle text on the canvas, shown unless asked otherwise.
        TextMeshProUGUI Subtitle(string name, bool active = true) => Ui<TextMeshProUGUI>(name, canvas, active);
        var videoScreen = Ui<RawImage>("VideoScreen", canvas);
        var flash = Panel("Flash", canvas, false);
        var noteDetailBG = Panel("NoteDetailBG", canvas, false);
        var phoneUI = Panel("PhoneUI", canvas, false);
        var pauseMenuUI = Panel("PauseMenu", canvas, false);
        // A plain container rather than a Panel: it stays active, so it appears whenever the pause
        // menu does.
        var pauseButtons = Obj("PauseButtons", pauseMenuUI);
        var warningUI = Panel("Warning", pauseMenuUI, false);
        // Hint makes the warning text hidden, and it is switched on at once, so it shows whenever
        // its Warning panel does.
        Hint("WarningText", warningUI, "Leave for the main menu? This day is lost.").gameObject.SetActive(true);
        var settingsUI = Panel("SettingsPanel", canvas, false);

        // Scripts
        var controller = Add<CameraController>(mainCamera.gameObject);
        var timeline = Add<GameTimeline>(Obj("GameTimeline"), ("timeSpeedMultiplier", 60f));
        var npcTimeEvent = Add<NPCTimeEvent>(Obj("NPCTimeEvent"));
        var windowEvent = Add<WindowViewTimeEvent>(Obj("WindowViewTimeEvent"));
        var clueTimeEvent = Add<ClueTimeEvent>(Obj("ClueTimeEvent"));
        var radioControl = Add<RadioControl>(Obj("RadioControl"));
        var radioAudio = Obj("AudioClueSubtitle");
        Add<AudioSource>(radioAudio, ("playOnAwake", false));
        var audioClueSubtitle = Add<AudioClueSubtitle>(radioAudio);
        var audioClueCollecting = Add<AudioClueCollecting>(Obj("AudioClueCollecting"));
        Add<AudioClueManager>(Obj("AudioClueManager"), ("audioClueSubtitle", audioClueSubtitle), ("audioClueCollecting", audioClueCollecting));
        var calls = Obj("NPCCallBranches");
        var callBranches = Add<NPCCallBranches>(calls);
        var tutorialObject = Obj("TutorialSubtitle");
        Add<AudioSource>(tutorialObject, ("playOnAwake", false));
        var tutorial = Add<TutorialSubtitle>(tutorialObject);
        var tutorialFlow = Add<TutorialFlow>(Obj("TutorialFlow"));
        // The pause controller and the timer script are given the same clock text object.
        var pauseMenu = Add<PauseMenu>(Obj("PauseController"), ("pauseMenuUI", pauseMenuUI), ("inGameTimer", clockText.gameObject));
        Add<TimerPosition>(Obj("TimerPosition"), ("inGameTimer", clockText.gameObject));
        var ui = Add<UIButtons>(Obj("UIButtons"));
        var sound = Add<SoundManager>(Obj("SoundManager"));
        // Its scroll range of 0 to 63 matches the maxX handed to the call branches.
        Add<TimelineScroll>(Obj("TimelineScroll"), ("timelineCamera", timelineCamera), ("minX", 0f), ("maxX", 63f));

        // All fields are set here during Build, before Frames(1) runs the scene's first frame, so
        // each script's Start already finds them.
        Set(controller, ("mainCamera", mainCamera), ("telescopeCamera", telescopeCamera), ("radioCamera", radioCamera),
            ("timelineCamera", timelineCamera), ("playerRoom", playerRoom), ("building", building), ("telescope", telescope),
            ("radio", radio), ("clock", clock), ("table", table), ("phone", phone), ("phoneUI", phoneUI), ("gameTimeline", timeline));
        Set(timeline, ("inGameTimeText", clockText), ("badEndingVideoPlayer", Video("bad ending", 3)),
            ("secondLoopVideoPlayer", Video("second loop", 3)), ("introRawImage", videoScreen), ("phoneUI", phoneUI));

        // The neighbours, seen through the telescope, and their clues.
        NPCTimeEvent.NPC Npc(string who, float x, float y)
        {
            // Neighbours stand at z 10 in the telescope's area, with curtain and away art named
            // after them.
            var npc = new NPCTimeEvent.NPC { npcName = who, spriteRenderer = Thing(who, x, y, 10f).GetComponent<SpriteRenderer>(),
                curtain = Art(who + " curtain"), noSprite = Art(who + " away") };
            for (int i = 0; i < stateSprites.Length; i++) Set(npc, (stateSprites[i], Art($"{who} state {i + 1}")));
            return npc;
        }
        // Melanie is at (50, 0) and Blue at (30, 0), with Yellow and Green 30 higher. The
        // telescope's view starts on Melanie and must move to reach the others.
        Set(npcTimeEvent, ("gameTimeline", timeline), ("npcCallBranches", callBranches), ("melanie", Npc("Melanie", 50f, 0f)),
            ("yellow", Npc("Yellow", 30f, 30f)), ("blue", Npc("Blue", 30f, 0f)), ("green", Npc("Green", 50f, 30f)));
        Set(windowEvent, ("gameTimeline", timeline), ("melanie", windows[0]), ("yellow", windows[1]), ("blue", windows[2]), ("green", windows[3]));

        var flashSound = Clip("camera flash", 0.5f);
        // A shared counter for photo slots, captured by the clue builder below. The n-th clue made
        // gets its photo at x 3 + 5n, y −97, inside the timeline camera's height range.
        var photoCount = 0;
        // Each call builds its clues at once through ToList, and C# evaluates the Set call's
        // arguments left to right, so slots follow that order. CoffeeBean lands at x 3,
        // MelanieClue2 at 8, and the eleventh clue, GreenClue2, at 53.
        ClueTimeEvent.Clue Clues(params (string name, float x, float y)[] places) => new ClueTimeEvent.Clue
        {
            clueObjects = places.Select(p =>
            {
                var clue = Thing(p.name, p.x, p.y, 10f, false);
                // Clues start hidden, tagged Clue, with a 2 by 2 3D collider, and all of them
                // share the flash image, the flash sound and both cameras.
                clue.tag = "Clue";
                Add<BoxCollider>(clue, ("size", new Vector3(2f, 2f, 1f)));
                var photo = Add<SpriteRenderer>(Obj("Photo " + p.name, null, 3f + 5f * photoCount++, -97f));
                Add<ClueCollecting>(clue, ("flashEffectImage", flash), ("flashSound", flashSound), ("photoDisplayArea", photo),
                    ("captureCamera", telescopeCamera), ("timelineCamera", timelineCamera), ("captureWidth", 400f), ("captureHeight", 300f));
                return clue;
            }).ToList(),
        };
        Set(clueTimeEvent, ("gameTimeline", timeline),
            ("melanieClue", Clues(("CoffeeBean", 46f, -3f), ("MelanieClue2", 54f, -3f), ("MelanieClue3", 46f, 3f), ("MelanieClue4", 54f, 3f), ("MelanieClue5", 50f, -5f))),
            ("yellowClue", Clues(("YellowClue1", 30f, 27f))),
            ("blueClue", Clues(("BlueClue1", 26f, -3f), ("BlueClue2", 34f, -3f), ("BlueClue3", 30f, -5f))),
            ("greenClue", Clues(("GreenClue1", 46f, 27f), ("GreenClue2", 54f, 27f))));
        // First throws if no CoffeeBean exists; it was made just above as Melanie's first clue.
        var coffeeBean = objects.First(g => g.name == "CoffeeBean");
        // ToList takes the list before Set runs, and every clue, CoffeeBean included, is handed
        // the same CoffeeBean object.
        foreach (var clue in objects.Where(g => g.GetComponent<ClueCollecting>() != null).ToList())
            Set(clue.GetComponent<ClueCollecting>(), ("coffeeBean", coffeeBean));

        // The radio: four channels, a dialogue each note on the timeline.
        GameObject Channel(string who, float x) => Clickable2D(who + "Channel", x, 1f, 1.5f, 1.5f);
        Set(radioControl, ("melanieChannel", Channel("Melanie", 97f)), ("yellowChannel", Channel("Yellow", 99f)),
            ("blueChannel", Channel("Blue", 101f)), ("greenChannel", Channel("Green", 103f)));
        foreach (var who in new[] { "melanie", "yellow", "blue", "green" })
            Set(radioControl, (who + "OnSprite", Art(who + " channel on")), (who + "OffSprite", Art(who + " channel off")));
        // Note i, for i from 1 to 12, sits at x = 5i along y −101. heard lists the notes' contents
        // in the same order, so notes[3], handed on as MelanieSinging, is the note for "Melanie
        // singing".
        var notes = Enumerable.Range(1, 12).Select(i => Note("Note " + i, 5f * i, -101f, canvas, noteDetailBG, timelineCamera)).ToList();
        string[] heard = { "Yellow on the radio", "Green singing", "Green, later", "Melanie singing", "Melanie on the radio",
            "Melanie cuts into a call", "Green on the radio", "Blue reads a card", "Melanie at night", "Yellow in the evening",
            "Blue in the evening", "Yellow after the quarrel" };
        // Twelve dialogues in the order of heard, each made by Dialogue with a three-second clip
        // and two one-second subtitle segments.
        Set(audioClueSubtitle, ("subtitle", Subtitle("RadioSubtitle")), ("OnDialoguePlayed", new UnityEvent<int>()),
            ("dialogues", heard.Select(Dialogue<AudioClueSubtitle.Dialogue>).ToArray()),
            ("npcTimeEvent", npcTimeEvent), ("npcCallBranches", callBranches));
        Set(audioClueCollecting, ("audioClueSubtitle", audioClueSubtitle), ("audioNotes", notes), ("timelineCamera", timelineCamera));

        // The phone: calls, their notes and the videos that follow them.
        Add<AudioSource>(calls, ("playOnAwake", false));
        // Three call notes sit on a lower row at x 12, 42 and 57, y −103.5. The first becomes
        // yellowCatAllergy and the third GreenWeed; the second is passed on only within
        // audioNotes.
        var callNotes = new[] { 12f, 42f, 57f }.Select((x, i) => Note("Call note " + (i + 1), x, -103.5f, canvas, noteDetailBG, timelineCamera)).ToList();
        // The call branches use the AudioSource added just above to their own object, and their
        // subtitle starts hidden.
        Set(callBranches, ("npcTimeEvent", npcTimeEvent), ("audioSource", calls.GetComponent<AudioSource>()),
            ("subtitle", Subtitle("PhoneSubtitle", false)), ("phoneUI", phoneUI), ("gameTimeline", timeline),
            ("melanieBadEndingDialogue", Dialogue<AudioClueSubtitle.Dialogue>("Melanie on the phone")),
            ("yellowCatDialogue", Dialogue<AudioClueSubtitle.Dialogue>("Yellow on the phone: the cat")),
            ("yellowYellingDialogue", Dialogue<AudioClueSubtitle.Dialogue>("Yellow on the phone, yelling")),
            ("blueTrueEndingDialogue", Dialogue<AudioClueSubtitle.Dialogue>("Blue on the phone: the truth")),
            ("greenWeedDialogue", Dialogue<AudioClueSubtitle.Dialogue>("Green on the phone: the weed")),
            ("audioNotes", callNotes), ("timelineCamera", timelineCamera), ("maxX", 63f),
            ("callMelanieVideo", Video("Melanie's call", 3)), ("trueEndingVideo", Video("true ending", 3)), ("videoDisplay", videoScreen),
            ("yellowCatAllergy", callNotes[0]), ("GreenWeed", callNotes[2]), ("GreenSinging", notes[1]),
            ("MelanieSinging", notes[3]), ("MelanieCutInCall", notes[5]), ("BlueReadingCard", notes[7]));
        // Each phone button is made on the phone panel with its call as its listener, so "button
        // CallYellow" works only while PhoneUI is shown.
        foreach (var (name, call) in new (string, UnityAction)[] { ("CallYellow", callBranches.CallYellow),
            ("CallGreen", callBranches.CallGreen), ("CallMelanie", callBranches.CallMelanie), ("CallBlue", callBranches.CallBlue), ("Exit", ui.ExitPhone) })
            UiButton(name, phoneUI, call);

        // The tutorial
        string[] said = { "a new day in my room", "the telescope", "a coffee bean", "back in my room", "a magazine", "Yellow's window", "Yellow's number" };
        // The tutorial gets the main camera's GameObject rather than its Camera, the coffee bean's
        // ClueCollecting, and the first radio note as Yellow's phone clue. All five hints start
        // hidden.
        Set(tutorial, ("mainCamera", mainCamera.gameObject), ("telescopeCamera", telescopeCamera),
            ("clueCollecting", coffeeBean.GetComponent<ClueCollecting>()), ("yellowPhoneClue", notes[0]),
            ("subtitle", Subtitle("TutorialSubtitle")), ("dialogues", said.Select(s => Dialogue<TutorialSubtitle.Dialogue>("Angel: " + s)).ToArray()),
            ("clickControlHint", Hint("ClickControlHint", canvas, "Click a clue to take its photo").gameObject),
            ("telescopeControlHint", Hint("TelescopeControlHint", canvas, "W A S D: move the telescope").gameObject),
            ("timelineControlHint", Hint("TimelineControlHint", canvas, "W: back to the room").gameObject),
            ("telescopeExitHint", Hint("TelescopeExitHint", canvas, "Right click: leave the telescope").gameObject),
            ("radiolHint", Hint("RadioHint", canvas, "Click the radio").gameObject));
        // TutorialFlow is handed the same first radio note as the tutorial subtitle.
        Set(tutorialFlow, ("gameTimeline", timeline), ("tutorialSubtitle", tutorial), ("npcTimeEvent", npcTimeEvent),
            ("clueTimeEvent", clueTimeEvent), ("yellowPhoneClue", notes[0]));

        // Pause menu, settings, warning
        var volume = Ui<Slider>("Volume", settingsUI);
        // The listener drops the new value and only calls Changevolume; the slider itself reaches
        // the sound manager through volumeSlider.
        volume.onValueChanged.AddListener(_ => sound.Changevolume());
        Set(sound, ("volumeSlider", volume));
        // The one warning button fills both menuBTN and warningBTN. Fields for buttons that only
        // the main menu has get the PauseButtons container, so none of them is null.
        var mainMenuWarning = UiButton("MainMenuWarning", pauseButtons, ui.MainMenuWarning);
        Set(ui, ("warningUI", warningUI), ("pauseMenuUI", pauseMenuUI), ("phoneUI", phoneUI), ("settingsUI", settingsUI),
            ("resumeBTN", UiButton("Resume", pauseButtons, ui.Resume)), ("settingsBTN", UiButton("Settings", pauseButtons, ui.Settings)),
            ("menuBTN", mainMenuWarning), ("warningBTN", mainMenuWarning), ("palyBTN", pauseButtons), ("controlBTN", pauseButtons),
            ("creditsBTN", pauseButtons), ("quitBTN", pauseButtons), ("creditsRawImage", videoScreen),
            ("badEndingVideoPlayer", Video("bad ending replay", 3)), ("trueEndingVideoPlayer", Video("true ending replay", 3)));
        // The warning buttons sit on the hidden Warning panel, and the settings buttons on the
        // hidden settings panel, so each can be pressed only while its panel is shown.
        UiButton("MainMenu", warningUI, ui.MainMenu);
        UiButton("Cancel", warningUI, ui.Cancel);
        UiButton("BadEnding", settingsUI, ui.BadEnding);
        UiButton("TrueEnding", settingsUI, ui.TrueEnding);
        UiButton("CloseSettings", settingsUI, ui.CloseSettings);

        // Photo mode through the telescope, and the timeline's time buttons.
        var photoAudio = Obj("PhotoAudio");
        Add<AudioSource>(photoAudio, ("playOnAwake", false));
        // The photo display, crosshair, screen flash and instruction text are made shown, unlike
        // the hidden panels above.
        Add<Photo>(Obj("Photo"), ("photoDisplayArea", Ui<Image>("PhotoDisplay", canvas)), ("telescopeCamera", telescopeCamera),
            ("audioSource", photoAudio.GetComponent<AudioSource>()), ("photoSound", Clip("shutter", 0.5f)),
            ("crosshairUI", Ui<Image>("Crosshair", canvas).gameObject), ("screenFlashImage", Ui<Image>("ScreenFlash", canvas)),
            ("clueInstructionText", Ui<Text>("ClueInstruction", canvas)));
        var timeButtons = Obj("TimeButtons", canvas);
        var times = Add<Timeline>(timeButtons);
        // Each lambda captures its own time, because a foreach variable is fresh on each pass, so
        // the 2:00 button passes "2:00".
        foreach (var time in new[] { "1:00", "2:00", "3:00", "4:00", "5:00" })
            UiButton(time, timeButtons, () => times.OnTimeButtonTapped(time));
    }
}
