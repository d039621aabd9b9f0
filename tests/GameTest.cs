using System;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, with the example's scenes and a fixed seed, gives typed
/// commands as a user does, and fails on any exception that the game's code logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
        Host.Seed(1);
    }

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    protected static void Do(params string[] commands)
    {
        Array.ForEach(commands, Program.Run);
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string Text(string label)
    {
        return Get<TextMeshProUGUI>(label).text;
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static int Pref(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    protected static void Set(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    protected static Dragon Player
    {
        get { return Get<Dragon>("Player"); }
    }
}
