using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the host, as a player starts it, with its printed output.</summary>
public class Play
{
    readonly StringWriter output = new StringWriter();

    public readonly Host Host;

    public Play(int scene, params (string key, string value)[] prefs) : this(scene, null, prefs)
    {
    }

    public Play(int scene, string prefsFile, (string key, string value)[] prefs)
    {
        Host = new Host(output, prefsFile);
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetString(key, value);
        Host.Start(scene);
    }

    /// <summary>Runs the command lines and returns what they printed.</summary>
    public string Do(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
            Host.Do(line);
        return output.ToString().Substring(from);
    }

    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    /// <summary>Runs the six-minute clock out, then past the winner reveal.</summary>
    public string TimeOut() => Do("wait 364.7", "show");

    /// <summary>Player n moves its stick for a moment.</summary>
    public string Move(int n, string axis = "Horizontal") => Do($"axis {axis}P{n} 1", "wait 0.1", $"axis {axis}P{n} 0");

    /// <summary>From the menu: players 1..n join, pick the mode and a character each.</summary>
    public string ToMiniSelection(int players, string mode)
    {
        for (int n = 1; n <= players; n++)
            Move(n);
        Do("click play", "wait 0.1", "click " + mode, "click confirmSelection");
        for (int n = 1; n <= players; n++)
        {
            Do("click " + Scenes.CharacterNames[n - 1]);
            Move(n);
            Do("click confirmCharacter", "wait 0.1");
        }
        return Do("show");
    }
}
