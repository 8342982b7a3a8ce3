using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's scene on a fresh engine, with its saved prefs in a folder of its own; the tests play
/// it through the host's own commands.
/// </summary>
public sealed class TestGame
{
    public readonly Runner Runner;
    public readonly string PrefsDir;

    public delegate void Prepare(ref MySaveData data);

    public TestGame(string prefsDir = null, Prepare prepare = null)
    {
        PrefsDir = prefsDir ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", PrefsDir);
        PlayerPrefs.Reload();
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        if (prepare != null)
        {
            Boot();
            prepare(ref PlayerInfo.Instance.myData);
            PlayerInfo.Instance.SaveData();
            Engine.Reset();
        }
        Runner = new Runner();
        Boot();
    }

    void Boot()
    {
        Scene.Build();
        Engine.Step(Runner.FrameTime);
    }

    /// <summary>The same player's next start: the engine starts over on the same saved prefs.</summary>
    public TestGame Restart() { return new TestGame(PrefsDir); }

    public static MySaveData Data { get { return PlayerInfo.Instance.myData; } }

    public void Do(params string[] lines)
    {
        foreach (string line in lines) Runner.Execute(line);
    }

    public List<string> Show() { return Runner.Show(); }

    /// <summary>True when the screen shows a Text whose path ends so, with that text when given.</summary>
    public bool Shows(string path, string text = null)
    {
        foreach (string line in Show())
        {
            int colon = line.IndexOf(": ");
            if (line.Substring(0, colon).EndsWith(path) && (text == null || line.Substring(colon + 2) == text)) return true;
        }
        return false;
    }
}
