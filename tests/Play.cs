using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through host/'s typed commands, in a fresh working folder, and returns what it printed.</summary>
static class Play
{
    public const string Start = "wait 2.02\n";
    public const string Editor = Start + "call MainUI.UIOnCreateShipButtonClick\n";
    /// <summary>One tap of Escape, which pauses or resumes a mission.</summary>
    public const string Escape = "down Escape\nwait 0.02\nup Escape\nwait 0.02\n";

    /// <summary>Builds sample 0 or 1 in the editor and flies it in the mission.</summary>
    public static string Flight(int sample, int mission) =>
        Editor + $"call EditorUI.UIOnSampleButtonClick {sample}\ncall EditorUI.UIPlayButtonPress\nwait 0.02\ncall MapUI.UILoadMission Mission{mission}\n";

    static Host host;

    /// <summary>Starts the game afresh (at the Logo, or trying a mission) and plays the commands.</summary>
    public static string Run(string commands, string mission = null)
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        return Printed(() => host = new Host(mission)) + Do(commands);
    }

    /// <summary>Plays more commands in the running game.</summary>
    public static string Do(string commands) => Printed(() => host.Run(new StringReader(commands)));

    static string Printed(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>The last screen that `show` printed.</summary>
    public static string Screen(string output) => output.Substring(output.LastIndexOf("scene "));

    public static T Find<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().First(c => c.gameObject.name == name);
}
