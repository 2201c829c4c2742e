using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a new user would: a fresh data folder, a fresh engine, the Menu scene loaded
/// through the example's scene code, driven by the example's commands.
/// </summary>
public static class Harness
{
    /// <summary>Every Debug line and script exception since the last Start.</summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>What the commands printed since the last Start (show, notes).</summary>
    public static StringWriter Output { get; private set; } = new StringWriter();

    public static Commands Commands { get; private set; }

    static Harness()
    {
        Application.logMessageReceived += (message, stack, type) => Log.Add(message);
    }

    public static string NewDataFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "trucks-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        return dir;
    }

    public static Commands Start(bool debugBuild = false)
    {
        NewDataFolder();
        Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", debugBuild ? "1" : null);
        EngineHost.Reset();
        PlayerData.instance = null;
        PlayerData.playerLevel = 0;
        PlayerData.missionLevel = 1;
        PlayerData.highestLevelStory = PlayerData.highestLevelCareer = 0;
        PlayerData.steeringType = PlayerData.menuSteeringChoose = PlayerData.currentCar = 0;
        PlayerData.tutorialCompleted = PlayerData.tutorialCompletedLogging = PlayerData.tutorialCompletedTow = 0;
        PlayerData.CrosPropmoShowed = false;
        PlayerData.SelectedCarType = CarType.TRACK3;
        PlayerData.GameMode = GameMode.Story;
        PlayerData.GoldChanged = null;
        PlayerData.TutorialComplitedEvent = null;
        PlayerData.Gold = 0;
        Log.Clear();
        Output = new StringWriter();
        Scenes.Register();
        EngineHost.LoadScene("Menu");
        for (int i = 0; i < 5; i++)
            EngineHost.Frame();
        return Commands = new Commands(Output);
    }

    /// <summary>Starts story level N from the Menu, with every level open.</summary>
    public static GameManager Level(int level, bool debugBuild = false)
    {
        Start(debugBuild);
        PlayerData.highestLevelCareer = 20;
        Do("click Story", "click " + level, "wait 0.5");
        return GameManager.instance;
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>Runs command lines, each followed by its frame, as the start does.</summary>
    public static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Execute(line);
    }
}
