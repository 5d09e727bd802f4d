// Plays the example's scenes through its own command handling, as a player types them, and returns what it printed.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
        output.GetStringBuilder().Clear();
        foreach (var command in commands) Game.Run(command);
        return output.ToString();
    }

    protected string Look(string name = "") => Do("look " + name);

    public void Dispose() => Console.SetOut(console);
}
