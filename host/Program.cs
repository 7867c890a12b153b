// host/ does the engine's part for the game: it builds each scene's objects (Scenes.cs), runs the
// frames and hands the player's typed commands (mouse, keys, buttons, sliders) to the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    /// <summary>
    /// This is the build order. Each index is the scene index given to Player.Load and matches the
    /// builders array in the constructor. Indexes 4 and 5 are the missions.
    /// </summary>
    static readonly string[] SceneNames = { "Logo", "StartScreen", "Map", "Editor", "Mission1", "Mission2" };
    /// <summary>
    /// Filled by MakeSlider. Set calls the slider's action after changing its value, because the
    /// Slider class here raises no change event of its own.
    /// </summary>
    readonly Dictionary<GameObject, Action> onChange = new Dictionary<GameObject, Action>();
    /// <summary>
    /// True only when the start argument names a mission. Mission then adds its own GameManager and
    /// ship.
    /// </summary>
    readonly bool tryScene;

    public static void Main(string[] args) => new Host(args.FirstOrDefault()).Run(Console.In);

    /// <summary>Starts at the Logo, or tries one mission on its own with a standalone ship.</summary>
    public Host(string mission = null)
    {
        Player.Reset();
        Directory.CreateDirectory("SpaceEngineer_Data/Saves");
        // Must run before Player.Load, because the scene builders read blocks, samples and
        // explosion, which MakePrefabs fills.
        MakePrefabs();
        Action[] builders = { LogoScene, StartScreen, MapScene, EditorScene, () => Mission(1), () => Mission(2) };
        for (int i = 0; i < builders.Length; i++) Player.AddScene(SceneNames[i], builders[i]);
        // For example, "Mission2" gives index 5 and so true. "Map" gives 2 and an unknown name
        // gives -1, both false, so the game starts at the Logo after the message.
        tryScene = mission != null && Array.IndexOf(SceneNames, mission) >= 4;
        if (mission != null && !tryScene) Console.WriteLine($"no mission {mission}");
        Player.Load(tryScene ? Array.IndexOf(SceneNames, mission) : 0);
    }

    public void Run(TextReader input)
    {
        string line;
        while (!Player.quit && (line = input.ReadLine()) != null) Do(line);
    }

    public void Do(string line)
    {
        // For "set MusicSlider 0.8", words is [set, MusicSlider 0.8] and parts is [MusicSlider,
        // 0.8]. Runs of spaces are dropped.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1].Trim() : "";
        var parts = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Converts seconds to frames: seconds divided by Player.frameTime, rounded to
                    // the nearest whole number. Zero or negative time runs no frame, and a quit
                    // stops the loop early.
                    for (int n = (int)Math.Round(float.Parse(rest, Invariant) / Player.frameTime); n > 0 && !Player.quit; n--) Player.Frame();
                    return;
                case "mouse" when parts.Length == 2:
                    Player.mouse = new Vector3(float.Parse(parts[0], Invariant), float.Parse(parts[1], Invariant), 0);
                    return;
                // A when clause that fails falls out of the switch to the wrong command message,
                // just like an unknown word.
                case "down" when IsInput(rest):
                    Player.Press(rest);
                    return;
                case "up" when IsInput(rest):
                    Player.Release(rest);
                    return;
                case "call" when rest.Contains('.'):
                    Call(parts[0], parts.Length > 1 ? parts[1] : "");
                    return;
                case "set" when parts.Length == 2:
                    Set(parts[0], parts[1]);
                    return;
                case "show":
                    Show();
                    return;
            }
        }
        catch (FormatException)
        {
        }
        Console.WriteLine($"wrong command: {line}");
    }

    /// <summary>
    /// Accepts Fire1, Fire2 or a KeyCode member name, matched case-sensitively, so "w" is refused
    /// while "W" is accepted.
    /// </summary>
    static bool IsInput(string name) => name == "Fire1" || name == "Fire2" || Enum.TryParse<KeyCode>(name, out _);

    static IEnumerable<GameObject> Active(GameObject root) => Player.Tree(root).Where(g => g.activeInHierarchy);

    /// <summary>
    /// Takes the first active match in roots order. Inactive panels and anything under the Prefabs
    /// root cannot be found, and of two objects with one name only the first is reached.
    /// </summary>
    static GameObject Find(string name) => Player.roots.SelectMany(Active).FirstOrDefault(g => g.name == name);

    /// <summary>What a UI button does: the method on the named object's scripts, then one frame.</summary>
    void Call(string target, string argument)
    {
        // The method name follows the last dot, so "A.B.C" targets method C on the object named
        // "A.B".
        int dot = target.LastIndexOf('.');
        string method = target.Substring(dot + 1);
        var scripts = Find(target.Substring(0, dot))?.GetComponents<MonoBehaviour>().Where(s => Player.Method(s.GetType(), method) != null).ToList();
        // An unknown object, or a method no script has, ends as a FormatException, which Do
        // reports as a wrong command.
        if (scripts == null || scripts.Count == 0) throw new FormatException();
        foreach (var script in scripts)
        {
            var info = Player.Method(script.GetType(), method);
            var type = info.GetParameters().FirstOrDefault()?.ParameterType;
            // A RectTransform argument is found by object name, and a string passes as typed. Any
            // other type goes through Convert.ChangeType, so "2" becomes an int 2.
            object value = type == null ? null
                : type == typeof(RectTransform) ? Find(argument)?.GetComponent<RectTransform>() ?? throw new FormatException()
                : type == typeof(string) ? argument
                : Convert.ChangeType(argument, type, Invariant);
            var result = Player.Call(script, method, value);
            if (info.ReturnType != typeof(void)) Console.WriteLine($"{target} -> {result}");
        }
        // One frame runs after all matching scripts have been called, not one per script.
        Player.Frame();
    }

    /// <summary>Moves the slider or fills the input field, as the player would, then one frame.</summary>
    void Set(string name, string value)
    {
        var target = Find(name);
        // A slider is tried before an input field. A slider value must parse as a float.
        if (target?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, Invariant);
        else if (target?.GetComponent<InputField>() is InputField field) field.text = value;
        else throw new FormatException();
        // Only sliders made by MakeSlider have an entry, so filling an input field calls nothing
        // here.
        if (onChange.TryGetValue(target, out var changed)) changed();
        Player.Frame();
    }

    static void Show()
    {
        Console.WriteLine($"scene {Player.scene}");
        foreach (var root in Player.roots)
            foreach (var g in Active(root))
            {
                int depth = 0;
                for (var t = g.transform.parent; t != null; t = t.parent) depth++;
                var line = new string(' ', 2 * depth) + g.name + " " + (Vector2)g.transform.position;
                if (g.transform.eulerAngles.z != 0) line += " angle " + N(g.transform.eulerAngles.z);
                // Components come in the order they were added, transform first. Each adds at most
                // one fragment: a sprite only when hidden, particles and sound only while playing,
                // and a RectTransform only with a non-zero size.
                foreach (var c in g.GetComponents<Component>())
                    line += c switch
                    {
                        Text x => $" \"{x.text}\"",
                        InputField x => $" input \"{x.text}\"",
                        Slider x => " slider " + N(x.value),
                        SpriteRenderer x when !x.enabled => " sprite hidden",
                        ParticleSystem x when x.isPlaying => " particles playing",
                        AudioSource x when x.isPlaying => $" sound playing (volume {N(x.volume)})",
                        Rigidbody2D x => " velocity " + x.velocity,
                        MeshRenderer x => $" offset ({N(x.material.mainTextureOffset.x)}, {N(x.material.mainTextureOffset.y)})",
                        RectTransform x when x.sizeDelta.magnitude > 0 => " size " + x.sizeDelta,
                        _ => ""
                    };
                Console.WriteLine(line);
            }
        Console.WriteLine($"time scale {N(Time.timeScale)}, listener volume {N(AudioListener.volume)}");
    }

    /// <summary>
    /// Up to three decimals with trailing zeros dropped: 0.5 prints "0.5", 2 prints "2" and 1.23456
    /// prints "1.235".
    /// </summary>
    static string N(float value) => value.ToString("0.###", Invariant);
}
