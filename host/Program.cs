// The start: does the engine's part (builds the levels, runs frames over simulated time) and
// reads commands, one a line, from a script file or standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // With a path argument, commands come from that file; otherwise they come from standard
        // input.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // Level 0 is loaded before the first command runs.
        Start();
        string line;
        // Reading stops at end of input or when Execute returns false, which only quit does. Main
        // returns 0 either way.
        while ((line = input.ReadLine()) != null && Execute(line)) { }
        return 0;
    }

    public static void Start()
    {
        // A seed replaces Random's generator, so the same seed and script give the same run.
        if (Settings.Seed.HasValue) UnityEngine.Random.generator = new System.Random(Settings.Seed.Value);
        // The build hook is set before the first LoadLevel call.
        Engine.buildLevel = Levels.Build;
        Engine.LoadLevel(0);
    }

    /// <summary>Runs one command; false to stop.</summary>
    public static bool Execute(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without being echoed.
        if (line == "" || line.StartsWith("#")) return true;
        // The line splits into the command word and the rest. For "mouse 10 20", words[0] is
        // "mouse" and arg is "10 20".
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        // Every other line is echoed with "> " before it runs, unknown commands included.
        Console.WriteLine("> " + line);
        switch (words[0])
        {
            // Seconds are read with the invariant culture, so "wait 1.5" always uses a dot.
            case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "click":
                // If no active object matches, the command stops here and nothing is pressed.
                if (!PointAt(arg)) break;
                // A click is a press and a release, each followed by its own Step.
                Engine.Press(); Engine.Step();
                Engine.Release(); Engine.Step();
                break;
            case "over":
                // "over -" clears the pointer; any other argument points at that object.
                if (arg == "-") Engine.PointAt(null); else PointAt(arg);
                Engine.Step();
                break;
            case "down": Engine.Press(); Engine.Step(); break;
            case "up": Engine.Release(); Engine.Step(); break;
            case "mouse":
                string[] xy = arg.Split(' ');
                // The two coordinates must be separated by a single space, since this split keeps
                // empty entries.
                Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
                Engine.Step();
                break;
            // Key names ignore case, so "key escape" gives KeyCode.Escape.
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Engine.Step(); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "tournament": Nextpeer.nextTournament = arg; break;
            case "peer":
                // The first word is the sender and the rest is the message. "peer a hello there"
                // sends "hello there" from a, and a missing message becomes "".
                string[] peer = arg.Split(' ', 2);
                Nextpeer.ReceiveFrom(peer[0], peer.Length > 1 ? peer[1] : "");
                break;
            case "show":
                if (arg == "") ShowScreen(); else ShowObject(arg);
                break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    /// <summary>An active object by name or path; among several, one that can be tapped.</summary>
    public static GameObject Find(string path, bool activeOnly = true)
    {
        // The path must match a whole trailing run of names. "Deck" matches /Table/Deck but not
        // /Table/MyDeck, and leading slashes in the argument are ignored.
        var matches = Engine.SceneObjects.Where(o => (!activeOnly || o.activeInHierarchy) &&
            ("/" + o.transform.Path).EndsWith("/" + path.TrimStart('/'))).ToList();
        // A match with an enabled collider wins; otherwise the first match is used. When nothing
        // matches, the result is null.
        return matches.FirstOrDefault(o => o.GetComponent<Collider>() is Collider c && c.enabled) ?? matches.FirstOrDefault();
    }

    static bool PointAt(string path)
    {
        GameObject go = Find(path);
        if (go == null) { Console.WriteLine("no active object " + path); return false; }
        Engine.PointAt(go);
        // With a main camera, the mouse is moved to the object's screen point. Without one, the
        // mouse keeps its old position.
        if (Camera.main != null) Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
        return true;
    }

    static string Position(GameObject go) => go.transform.position.ToString();

    static void ShowScreen()
    {
        // Every active object is listed with its path and world position, plus its text in quotes
        // when it has a TextMesh.
        foreach (GameObject go in Engine.SceneObjects.Where(o => o.activeInHierarchy))
        {
            TextMesh text = go.GetComponent<TextMesh>();
            Console.WriteLine(go.transform.Path + " " + Position(go) + (text != null ? " \"" + text.text + "\"" : ""));
        }
    }

    static void ShowObject(string path)
    {
        // Inactive objects are included here, unlike the click and over commands.
        GameObject go = Find(path, false);
        if (go == null) { Console.WriteLine("no object " + path); return; }
        Console.WriteLine(go.transform.Path + " active " + go.activeSelf + " in hierarchy " + go.activeInHierarchy + " at " + Position(go)
            + " rotation " + go.transform.eulerAngles + " scale " + go.transform.localScale);
        foreach (Component c in go.GetComponents())
        {
            // The first matching arm wins, so a BoxCollider never reaches the Renderer arm. A
            // MonoBehaviour lists only its public instance fields of primitive, string or TimeSpan
            // type.
            string state = c switch
            {
                TextMesh t => "text \"" + t.text + "\"",
                BoxCollider b => "enabled " + b.enabled + " size " + b.size,
                Renderer r => "enabled " + r.enabled + " colour " + r.sharedMaterial?.color + " texture " + r.sharedMaterial?.mainTexture?.name,
                Animator a => string.Join(", ", a.Parameters.Select(p => p.Key + "=" + p.Value)) + " " + string.Join(", ", a.played.Select(p => "layer " + p.Key + ": " + p.Value.state)),
                AudioSource s => "clip " + s.clip?.name + " volume " + s.volume + " playing " + s.isPlaying + " shots " + string.Join(",", s.oneShots.Select(o => o.clip?.name)),
                MonoBehaviour m => "enabled " + m.enabled + " " + string.Join(", ", m.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string) || f.FieldType == typeof(TimeSpan))
                    .Select(f => f.Name + "=" + f.GetValue(m))),
                _ => "",
            };
            Console.WriteLine("  " + c.GetType().Name + " " + state);
        }
    }
}
