using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the host, as a player starts it, with its printed output.</summary>
public class Play
{
    readonly StringWriter output = new StringWriter();
    readonly Host host;

    public Play(int scene, params (string key, string value)[] prefs)
    {
        host = new Host(output, null);
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetString(key, value);
        host.Start(scene);
    }

    /// <summary>Runs the command lines and returns what they printed.</summary>
    public string Do(params string[] lines)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string line in lines)
            host.Do(line);
        return output.ToString().Substring(from);
    }
}
