// Plays the example's scenes through its own command handling, as a player types them, and returns what it printed.
using System;
using System.Runtime.CompilerServices;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Console.Out is process-wide, so tests run one at a time while each one redirects it.
/// </summary>
public abstract class Player : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Player()
    {
        Console.SetOut(output);
    }

    protected void Start(string scene = "MainMenu")
    {
        Game.Start();
        if (scene != "MainMenu") Game.Load(scene);
    }

    // Runs the commands and returns what they printed.
    protected string Do(params string[] commands)
    {
        // Clearing first means the result holds only what these commands printed.
        output.GetStringBuilder().Clear();
        foreach (var command in commands) Game.Run(command);
        return output.ToString();
    }

    protected string Look(string name = "") => Do("look " + name);

    public void Dispose() => Console.SetOut(console);
}

public abstract class GamePlayer : Player
{
    // The tutorial as a player plays it, from entering the room to its last dialogue (ends about 13:35, on the timeline).
    protected static readonly string[] Tutorial = { "wait 3.3", "click telescope", "wait 3.3", "click CoffeeBean", "wait 5.5",
        "key W", "wait 3.3", "click telescope", "wait 3.3", "key A", "key W", "key W", "wait 3.3", "rclick", "click radio",
        "click YellowChannel", "wait 3.5", "wait 5" };

    protected static T Script<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected void StartGame(bool playTutorial = true)
    {
        Start("Customized Angel");
        if (playTutorial) Do(Tutorial);
    }

    // Runs the clock to the given time of day (hh:mm), as close as a frame allows.
    protected void WaitUntil(int hour, int minute, double offsetSeconds = 0)
    {
        var now = Script<GameTimeline>().inGameTime;
        // The clock runs 60 in-game seconds per real second: 13:35 to 18:00 is 15900 in-game
        // seconds, or 265 real seconds.
        var seconds = (new System.DateTime(1, 1, 1, hour, minute, 0) - now).TotalSeconds / 60.0 + offsetSeconds;
        // Invariant formatting keeps '.' as the decimal point, whatever the machine's culture.
        Do(FormattableString.Invariant($"wait {seconds}"));
    }

    // Plays the tutorial and the rest of the first day, through the bad ending and the second-loop video.
    protected void StartSecondLoop()
    {
        StartGame();
        WaitUntil(18, 0);
        Do("wait 6.5");
    }
}
