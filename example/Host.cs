// The host: starts a scene on the engine stand-in and turns typed commands into input, frames
// and contacts; `show` prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Host
{
    readonly TextWriter output;
    bool quit;

    /// <summary>
    /// True once the quit command has run or the game has asked to quit; Run checks it before
    /// reading each line, and wait checks it before each frame.
    /// </summary>
    public bool Done => quit || Engine.QuitRequested;

    /// <summary>
    /// Reset comes first because it sets PrefsFile to null and empties the PlayerPrefs values;
    /// calling OpenPrefs before it would drop the prefs just loaded.
    /// </summary>
    public Host(TextWriter output, string prefsFile)
    {
        this.output = output;
        Engine.Reset();
        Engine.Log = output.WriteLine;
        Engine.OpenPrefs(prefsFile);
        Scenes.Register();
    }

    public static void Main(string[] args)
    {
        var host = new Host(Console.Out, "PlayerPrefs.txt");
        // The optional first argument is the build index to load, 0 (the title) by default; a
        // non-numeric argument makes int.Parse throw.
        host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        host.Run(Console.In);
    }

    /// <summary>Runs the commands until quit, exitGame or the end of input, then saves PlayerPrefs.</summary>
    public void Run(TextReader input)
    {
        string line;
        // Done is tested before ReadLine, so after quit no further line is consumed.
        while (!Done && (line = input.ReadLine()) != null)
            Do(line);
        PlayerPrefs.Save();
    }

    public void Start(int scene) => Engine.Load(scene);

    public void Do(string line)
    {
        // Runs of spaces count as one separator, so the words never include empty entries.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word begins with # do nothing.
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        string arg = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            // Frames run at 60 a second, so the count is the seconds times 60, rounded: 0.5 gives
            // 30 frames and 0.005 gives none. The loop stops early once Done turns true.
            case "wait" when w.Length == 2 && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < (int)Math.Round(seconds * 60) && !Done; i++)
                    Engine.Frame();
                break;
            // Only the per-player axes the arenas read (HorizontalP1, VerticalP2 and so on) are
            // accepted; other names or a bad number fall to the default message.
            case "axis" when w.Length == 3 && (arg.StartsWith("HorizontalP") || arg.StartsWith("VerticalP")) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float v):
                Engine.SetAxis(arg, v);
                break;
            // Enum.TryParse is case-sensitive and also accepts a numeric value. Holding a key that
            // is already held does not count as a new press, since Engine.Hold only marks newly
            // held keys as down.
            case "hold" when Enum.TryParse(arg, out KeyCode held):
                Engine.Hold(held);
                break;
            case "release" when Enum.TryParse(arg, out KeyCode released):
                Engine.Release(released);
                break;
            // When no active object of that name has a Button, the pattern fails and the default
            // message is printed.
            case "click" when Active<Button>(arg) is Button button:
                if (button.enabled)
                    button.onClick.Invoke();
                else
                    output.WriteLine(arg + " is disabled");
                break;
            // A false result from Set, meaning no matching slider, dropdown or toggle, falls
            // through to the default message.
            case "set" when w.Length == 3 && Set(arg, w[2]):
                break;
            case "touch" when w.Length == 3 && Active<Transform>(arg) is Transform a && Active<Transform>(w[2]) is Transform b:
                Engine.Touch(a.gameObject, b.gameObject);
                break;
            case "show":
                Show();
                break;
            case "quit":
                quit = true;
                break;
            default:
                // Reached both for unknown words and for known words whose guard failed, hence the
                // two-part message.
                output.WriteLine("unknown command, or no active object of that name: " + line.Trim());
                break;
        }
    }

    /// <summary>
    /// Finds the first object in creation order that has the name, is active in the hierarchy and
    /// carries a T. Inactive namesakes are passed over, and null comes back when none qualifies.
    /// </summary>
    static T Active<T>(string name) where T : Component
    {
        return Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    static bool Set(string name, string value)
    {
        // A value that does not parse leaves number at 0; on is true only for 1, on or true.
        float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        bool on = value == "1" || value == "on" || value == "true";
        // When one name has several of these, slider wins over dropdown and dropdown over toggle.
        // A dropdown takes the number truncated, so 2.7 selects option 2.
        if (Active<Slider>(name) is Slider slider)
            slider.value = number;
        else if (Active<Dropdown>(name) is Dropdown dropdown)
            dropdown.value = (int)number;
        else if (Active<Toggle>(name) is Toggle toggle)
            toggle.isOn = on;
        else
            return false;
        return true;
    }

    void Show()
    {
        // Objects are listed in creation order, each with its parts in component order.
        output.WriteLine("== escena " + Engine.Scene);
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var parts = new List<string>();
            foreach (Component c in Engine.ComponentsOf(go))
            {
                if (c is Text t)
                    parts.Add("\"" + t.text.Replace("\n", "\\n") + "\" " + t.color);
                else if (c is Image i)
                    parts.Add("image " + i.color + (i.sprite != null ? " " + i.sprite.name : ""));
                else if (c is Button b)
                    parts.Add(b.enabled ? "button" : "button disabled");
                else if (c is Slider s)
                    parts.Add("slider " + F(s.value));
                else if (c is Dropdown d)
                    parts.Add("dropdown " + d.value + (d.options.Count > d.value ? " \"" + d.options[d.value].text + "\"" : ""));
                else if (c is Toggle toggle)
                    parts.Add(toggle.isOn ? "toggle on" : "toggle off");
                else if (c is Camera camera)
                    parts.Add("camera fov " + F(camera.fieldOfView) + " facing " + go.transform.forward);
                else if (c is MeshRenderer m)
                    parts.Add("mesh " + m.material.color);
            }
            // Bodies that move, and UI laid out away from its parent.
            bool body = go.GetComponent<CharacterController>() != null || go.GetComponent<NavMeshAgent>() != null || go.GetComponent<Rigidbody>() != null;
            // && binds tighter than ||, so a moving body always prints its position, while a
            // Graphic prints only when its world position differs from its parent's, or from the
            // origin when it has no parent. For example, slot1 at (0, 1, 0) under solveIt at the
            // origin prints.
            if (body || go.GetComponent<Graphic>() != null && (go.transform.position - (go.transform.parent?.position ?? Vector3.zero)).magnitude > 0f)
                parts.Add("at " + go.transform.position);
            if (parts.Count > 0)
                output.WriteLine(PathOf(go.transform) + ": " + string.Join("; ", parts));
        }
        // Only playing sources on active objects are listed, and they come after all objects.
        foreach (AudioSource a in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => Engine.ComponentsOf(o).OfType<AudioSource>()).Where(a => a.isPlaying))
            output.WriteLine("sound \"" + a.clip.name + "\" volume " + F(a.volume) + " pan " + F(a.panStereo));
        output.WriteLine("cursor " + Cursor.lockState + ", window " + Screen.width + "x" + Screen.height + ", full screen " + (Screen.fullScreen ? "on" : "off")
            + ", quality " + QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Builds the path from the root down, for example player1Complete/player1/scoreboardP1.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

    /// <summary>
    /// Two decimals with a dot whatever the culture: 0.5 becomes 0.50.
    /// </summary>
    static string F(float value) => value.ToString("F2", CultureInfo.InvariantCulture);
}
