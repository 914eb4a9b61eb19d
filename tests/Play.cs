using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the host does, on a fresh engine with saves in a folder of the test's own.
/// </summary>
public static class Play
{
    public static readonly string Root = FindRoot();
    public static readonly List<string> Log = new List<string>();

    static string FindRoot()
    {
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Sausage.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public static string TempDir()
    {
        var dir = Path.Combine(Path.GetTempPath(), "sausage-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// Resets the engine and the game's statics, with HOME in a folder of the test's own, then
    /// builds the scene; runs no frame.
    /// </summary>
    public static void Start(string scene, Action before = null)
    {
        Directory.SetCurrentDirectory(Root);
        Environment.SetEnvironmentVariable("HOME", TempDir());
        Engine.Reset();
        Log.Clear();
        Debug.output = Log.Add;
        UnityEngine.Random.InitState(7);
        SaveGame.PersistentDataPath = TempDir();
        SaveGame.slot = 0;
        SaveSelect.targettimestamp = -1;
        EnvironmentSetter.reverseAudio = false;
        Rumbler.Stop();
        typeof(TitleScreen).GetField("selection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Scenes.Install();
        Scenes.Quit = false;
        if (before != null)
        {
            before();
        }
        Engine.LoadScene(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.Equal(string.Empty, Commands.Execute(command));
        }
    }

    public static string Scene
    {
        get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
    }

    public static T Get<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First();
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<TextMesh>().text;
    }

    /// <summary>
    /// Compares x, y and z, each to five decimals.
    /// </summary>
    public static void At(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 5);
        Assert.Equal(expected.y, actual.y, 5);
        Assert.Equal(expected.z, actual.z, 5);
    }

    /// <summary>
    /// Writes a save as SaveGame names it: unix seconds, sausage count, last solved level.
    /// </summary>
    public static void Save(int slot, long time, int count, string level, string text)
    {
        File.WriteAllText(SaveGame.SlotPath(slot) + "/" + time + "_" + count + "_" + level + ".sav", text);
    }
}
