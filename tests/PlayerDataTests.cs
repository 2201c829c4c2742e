/*
 * Checks that PlayerData writes its progress to disk and reads it back when a new PlayerData
 * component starts, that a first run with no save gets defaults, and that a save holding a foreign
 * type is refused. FreshStart is the shared setup: it resets engine state and the static progress
 * fields, then creates the component. The round-trip test saves, clobbers the statics and calls
 * FreshStart again, so values seen afterwards can only have come from the file.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class PlayerDataTests
{
    [Serializable]
    public class ForeignData
    {
        public int value = 1;
    }

    /// <summary>
    /// Resets only missionLevel, the two highest levels and steeringType; Gold and the tutorial
    /// flags survive between calls, so tests that depend on them must zero them by hand.
    /// </summary>
    static PlayerData FreshStart()
    {
        Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
        EngineHost.Reset();
        PlayerData.missionLevel = 1;
        PlayerData.highestLevelStory = 0;
        PlayerData.highestLevelCareer = 0;
        PlayerData.steeringType = 0;
        return new GameObject("PlayerData").AddComponent<PlayerData>();
    }

    [Fact]
    public void SavedProgressLoadsBackOnANewStart()
    {
        Harness.NewDataFolder();
        PlayerData data = FreshStart();
        PlayerData.Gold = 4321;
        PlayerData.missionLevel = 7;
        PlayerData.highestLevelStory = 8;
        PlayerData.highestLevelCareer = 3;
        PlayerData.steeringType = 2;
        PlayerData.tutorialCompletedLogging = PlayerData.tutorialCompletedTow = 1;
        data.GetCarOfType(CarType.TRACK5).bought = true;
        data.GetCarOfType(CarType.TRACK5).engineUpgrade = 4;
        data.SaveData();

        // FreshStart does not touch these fields, so they are zeroed here; without this a load
        // that silently failed would still pass the asserts below.
        PlayerData.Gold = 0;
        PlayerData.tutorialCompletedLogging = PlayerData.tutorialCompletedTow = 0;
        data = FreshStart();

        Assert.Equal(4321, PlayerData.Gold);
        Assert.Equal(7, PlayerData.missionLevel);
        Assert.Equal(8, PlayerData.highestLevelStory);
        Assert.Equal(3, PlayerData.highestLevelCareer);
        Assert.Equal(2, PlayerData.steeringType);
        Assert.Equal((1, 1), (PlayerData.tutorialCompletedLogging, PlayerData.tutorialCompletedTow));
        Assert.True(data.GetCarOfType(CarType.TRACK5).bought);
        Assert.Equal(4, data.GetCarOfType(CarType.TRACK5).engineUpgrade);
        // TRACK6 was never bought, so this confirms the load restored per-car state rather than
        // marking every car bought.
        Assert.False(data.GetCarOfType(CarType.TRACK6).bought);
    }

    [Fact]
    public void FirstRunGetsTheDefaults()
    {
        Harness.NewDataFolder();
        PlayerData data = FreshStart();

        Assert.Equal(0, PlayerData.Gold);
        // FreshStart set highestLevelStory to 0, yet it reads 1 here, so a start without a save
        // file applies its own defaults.
        Assert.Equal(1, PlayerData.highestLevelStory);
        Assert.Equal(CarType.TRACK3, data.GetCurrentCarType());
        Assert.True(data.GetCarOfType(CarType.TRACK3).bought);
        Assert.Equal(8, data.playerCars.Count);
    }

    [Fact]
    public void SaveFileWithAForeignTypeIsRefused()
    {
        Harness.NewDataFolder();
        PlayerData data = FreshStart();
        data.SaveData();
        // Overwrites playerDatav0_1.dat in the persistent data folder with a BinaryFormatter graph
        // of ForeignData; LoadData must then throw SerializationException instead of accepting the
        // object.
        using (FileStream file = File.Create(Application.persistentDataPath + "/playerDatav0_1.dat"))
        {
            new BinaryFormatter().Serialize(file, new ForeignData());
        }

        Assert.Throws<SerializationException>(() => data.LoadData());
    }
}
