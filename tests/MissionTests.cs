/*
 * Plays missions in the Game scene, entered through Harness.Level or the menus, and checks what
 * each story level or career job sets up: car, cargo, towed vehicle, GUI, start and finish. It
 * also checks how a run ends through the finish, lose zones, timers, fuel, damage, fill stations,
 * checkpoints and harvest drops. Commands such as enter, leave and hit act on named scene objects,
 * and wait advances game time. Every test ends by checking that no script exception was recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class MissionTests
{
    /// <summary>
    /// True only when the AudioManager source is playing and its clip has the given name.
    /// </summary>
    static bool Playing(string clip) => AudioManager.instance.source.isPlaying && AudioManager.instance.source.clip.name == clip;

    [Fact]
    public void StoryLevelElevenStartsTheTowTruckWithTheKamazAtThePort()
    {
        // Level(11) opens every story level first, then starts level 11 from the Menu.
        var gm = Level(11);

        Assert.Equal(CarType.Evac, gm.playerCar.type);
        Assert.Single(gm.cars, c => c.gameObject.activeSelf);
        Assert.NotNull(Find("Attach"));
        Assert.Null(Find("HarvestMode"));
        Assert.Equal(gm.taskController.MP[PointType.Port].position, gm.playerTransform.position);
        Assert.Equal(gm.taskController.MP[PointType.Garage].position, Find("Finish").transform.position);
        // At start the KAMAZ hangs on the tow truck's left joint; level 6 uses the right joint
        // with the UAZ.
        Assert.Equal(Find("EvacuatedKAMAZ").GetComponent<Rigidbody>(), gm.playerCar.GetComponent<Evacuator>().LeftJoint.connectedBody);
        Assert.Null(Find("EvacuatedUAZ"));
        Assert.False(gm.playerCar.GetComponent<RCCCarControllerV2>().headLightsOn);
        Assert.Equal("Bring the KAMAZ from the port to the garage.", Text("Description"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void StoryRowsChooseCargoGuiHeadlightsAndTowedCar()
    {
        // The level decides the cargo and GUI: level 2 loads logs, level 3 barrels, level 5 the
        // harvester with HarvestMode, and level 6 turns the headlights on.
        var gm = Level(2);
        Assert.True(gm.playerCar.logs.activeSelf);
        Assert.False(gm.playerCar.barrels.activeSelf);
        Assert.Equal("The sawmill is waiting for logs.\nDeliver the load without losing it.", Text("Description"));

        gm = Level(3);
        Assert.True(gm.playerCar.barrels.activeSelf);
        Assert.False(gm.playerCar.logs.activeSelf);

        gm = Level(5);
        Assert.Equal(CarType.Havest, gm.playerCar.type);
        Assert.NotNull(Find("HarvestMode"));
        Assert.Null(Find("Attach"));

        gm = Level(6);
        Assert.True(gm.playerCar.GetComponent<RCCCarControllerV2>().headLightsOn);
        Assert.Equal(Find("EvacuatedUAZ").GetComponent<Rigidbody>(), gm.playerCar.GetComponent<Evacuator>().RightJoint.connectedBody);
        Assert.Null(Find("EvacuatedKAMAZ"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CareerJobStartsFromTheChosenPlacesWithItsTrailerCargo()
    {
        Harness.Start();
        // TRACK5 becomes the bought and current car, so the Career garage starts the job with it.
        PlayerData.instance.GetCarOfType(CarType.TRACK3).current = false;
        PlayerData.instance.GetCarOfType(CarType.TRACK5).bought = PlayerData.instance.GetCarOfType(CarType.TRACK5).current = true;
        // After only 0.06 seconds all cargo is still hidden. After 0.1 more seconds exactly one
        // piece is shown.
        Harness.Do("click Career", "click Go", "click Job2", "wait 0.06");
        var gm = GameManager.instance;
        var data = PlayerData.instance;
        var places = Object.FindObjectOfType<FreeRideController>();
        var cargo = new[] { gm.playerCar.logs, gm.playerCar.barrels, gm.playerCar.oil };

        Assert.Equal(places.GetPlaceByType(data.startMissionPlace.placeType).transform.position, gm.playerTransform.position);
        Assert.Equal(places.GetPlaceByType(data.endMissionPlace.placeType).transform.position, Find("Finish").transform.position);
        Assert.Equal(data.missionReward, gm.taskController.currentTask.reward);
        Assert.Equal(CarType.TRACK5, gm.playerCar.type);
        Assert.Null(Find("MissionPanel"));
        Assert.DoesNotContain(cargo, c => c.activeSelf);
        Harness.Do("wait 0.1");
        Assert.Single(cargo, c => c.activeSelf);

        for (int i = 1; i <= 3; i++)
        {
            // For trailers 1 to 3, a restart from the pause menu shows only the matching cargo.
            // For example, trailer 2 turns on barrels alone out of logs, barrels and oil.
            data.missionTrailer = data.trailers[i];
            Harness.Do("click Pause", "click PauseRestart", "wait 0.5");
            gm = GameManager.instance;
            cargo = new[] { gm.playerCar.logs, gm.playerCar.barrels, gm.playerCar.oil };
            Assert.Equal(Enumerable.Range(1, 3).Select(k => k == i), cargo.Select(c => c.activeSelf));
        }
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void ReachingTheFinishWinsOncePaysOnceAndUnlocksTheNextLevel()
    {
        Harness.Start();
        // Level 1 pays 100 at the finish, pauses the game, hides both GUIs, plays the win sound
        // and raises HighestLevel to 2.
        Harness.Do("click Story", "click 1", "wait 0.5", "enter Finish");

        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(100, PlayerData.Gold);
        Assert.Equal("100", Text("Reward"));
        Assert.Null(Find("CommonGUI"));
        Assert.Null(Find("CarGUI"));
        Assert.True(Playing("win"));
        Assert.Equal(2, PlayerData.HighestLevel);
        // A second entry into the finish pays nothing more.
        Harness.Do("enter Finish");
        Assert.Equal(100, PlayerData.Gold);
        // The in-memory values are zeroed, and LoadData brings back 100 and level 2, which shows
        // the win was saved.
        PlayerData.Gold = 0;
        PlayerData.highestLevelCareer = 0;
        PlayerData.instance.LoadData();
        Assert.Equal(100, PlayerData.Gold);
        Assert.Equal(2, PlayerData.HighestLevel);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FinishRulesForLastLevelEvacuationAndHarvest()
    {
        // Level 20 is the last one, and winning it leaves HighestLevel at 20.
        Level(20);
        Harness.Do("enter Finish");
        Assert.NotNull(Find("WinScreen"));
        Assert.Equal(20, PlayerData.HighestLevel);

        // Level 4 needs a towed car. Both tow tips must touch pickup_Eva and Attach must be
        // clicked before the finish counts.
        Level(4);
        Harness.Do("enter Finish");
        Assert.Null(Find("WinScreen"));
        Harness.Do("enter TowTipLeft pickup_Eva", "enter TowTipRight pickup_Eva", "click Attach", "wait 0.1", "enter Finish");
        Assert.NotNull(Find("WinScreen"));

        // In the harvest level, driving into the finish alone neither wins nor pauses the game.
        Level(5);
        Harness.Do("enter Finish");
        Assert.Null(Find("WinScreen"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DroppedHarvestedLogsCompleteOnlyTheHarvestTaskAndTheGrabTakesOnlyLogs()
    {
        Harness.Start();
        // In a career job with the harvester, dropping a log neither wins nor pays.
        Harness.Do("click FreeRide", "click Prew", "click Go", "click Job1", "wait 0.5");
        Assert.Equal(CarType.Havest, GameManager.instance.playerCar.type);
        Harness.Do("click HarvestMode", "enter Havest ForestLog1", "click DropLog", "wait 2");
        Assert.Null(Find("WinScreen"));
        Assert.Equal(0, PlayerData.Gold);

        var gm = Level(5);
        // The requirement is lowered to 2 so that two dropped logs finish the task.
        gm.taskController.currentTask.itemsRequired = 2;
        var log = Find("ForestLog1").GetComponent<Rigidbody>();
        // DropLog with nothing held and a touch on pickup_Eva must not count. Only ForestLog1 is
        // grabbed: it is parented to HoldPoint and made kinematic.
        Harness.Do("click HarvestMode", "click DropLog", "enter Havest pickup_Eva", "enter Havest ForestLog1");
        Assert.Equal(("HoldPoint", true), (log.transform.parent.name, log.isKinematic));
        Harness.Do("click DropLog", "wait 2");
        Assert.False(log.isKinematic);
        Assert.Equal(1, gm.taskController.CurrentTreeDelivered);
        Assert.Null(Find("WinScreen"));

        // The second drop wins only after two seconds, not after one, and brings gold to 300.
        Harness.Do("enter Havest ForestLog2", "click DropLog", "wait 1");
        Assert.Null(Find("WinScreen"));
        Harness.Do("wait 1");
        Assert.NotNull(Find("WinScreen"));
        Assert.Equal(300, PlayerData.Gold);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FallingIntoTheGameOverZoneExplodesTheCarAndShowsTheLoseScreen()
    {
        var gm = Level(1);
        var car = gm.playerCar.gameObject;
        // The game-over zone disables the car, spawns the explosion at its position and hides the
        // GUIs. The lose screen comes 2 seconds later, with the game paused and the fail sound
        // playing.
        Harness.Do("enter GameOverZone");

        Assert.False(car.activeSelf);
        Assert.Equal(car.transform.position, Find("Explosion(Clone)").transform.position);
        Assert.Null(Find("CommonGUI"));
        Assert.Null(Find("CarGUI"));
        Assert.Null(Find("LoseScreen"));
        Harness.Do("wait 2.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("MISSION FAILED", Text("LoseMessage"));
        Assert.True(Playing("fail"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void LoseZoneKeepsTheCarAndADroppedLogHidesTheRopes()
    {
        var gm = Level(1);
        // The lose zone still leads to the lose screen, but the car stays active and no explosion
        // appears.
        Harness.Do("enter LoseZone", "wait 2.1");
        Assert.True(gm.playerCar.gameObject.activeSelf);
        Assert.Null(Find("Explosion(Clone)"));
        Assert.NotNull(Find("LoseScreen"));

        gm = Level(2);
        var ropes = Object.FindObjectsOfType<Rope>();
        // A hit of 3 on Log1 in level 2 loses the log: the message appears, the GUI hides, and
        // neither of the two ropes stays drawn.
        Harness.Do("hit Log1 3");
        Assert.NotNull(Find("LostLogMessage"));
        Assert.Equal(2, ropes.Length);
        Assert.DoesNotContain(ropes, r => r.gameObject.activeInHierarchy && r.lr.enabled);
        Assert.Null(Find("CommonGUI"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void TimedMissionCountsDownTakesAddedTimeAndLosesAtZero()
    {
        // Level 8 counts down from 03:00 once per second. AddTime(60) adds a minute, so 02:59 plus
        // 60 seconds minus 1 gives 03:58.
        var gm = Level(8);
        var timer = gm.taskController.timer;
        Assert.Equal("03:00", Text("TimerText"));
        Assert.Null(Find("StoryTimerText"));
        Harness.Do("wait 1");
        Assert.Equal("02:59", Text("TimerText"));
        timer.AddTime(60);
        Harness.Do("wait 1");
        Assert.Equal("03:58", Text("TimerText"));

        // With 2 seconds left, the GUI is still up one second later. At zero it hides, and the
        // lose screen follows 2.1 seconds later.
        timer.residualTime = 2;
        Harness.Do("wait 1");
        Assert.NotNull(Find("CommonGUI"));
        Harness.Do("wait 1");
        Assert.Equal(0, timer.residualTime);
        Assert.Null(Find("CommonGUI"));
        Harness.Do("wait 2.1");
        Assert.NotNull(Find("LoseScreen"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void StoryTimerRunsOnItsLevelOnly()
    {
        // Level 18 runs its own five-minute story timer in place of TimerText.
        Level(18);
        Assert.Equal("05:00", Text("StoryTimerText"));
        Assert.Null(Find("TimerText"));
        Harness.Do("wait 1");
        Assert.Equal("04:59", Text("StoryTimerText"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void HardHitsOnTheTowTruckCostThirtySecondsAtMostEveryFiveSeconds()
    {
        // Level 14 starts with 240 seconds. A hit of 6.9 costs nothing, and one of 7 costs 30,
        // leaving 210.
        var timer = Level(14).taskController.timer;
        Harness.Do("hit Evac 6.9");
        Assert.Equal(240, timer.residualTime);
        Harness.Do("hit Evac 7");
        Assert.Equal(210, timer.residualTime);
        Assert.Equal("-30 sec", Text("PopupText"));
        // Within 5 seconds of a penalty a hard hit costs nothing, so only 4 seconds pass, leaving
        // 206. After 5.1 seconds in all, the next hit costs 30 again: 206 minus the elapsed second
        // and the 30-second penalty gives 175.
        Harness.Do("wait 4", "hit Evac 20");
        Assert.Equal(206, timer.residualTime);
        Harness.Do("wait 1.1", "hit Evac 20");
        Assert.Equal(175, timer.residualTime);
        // With 20 seconds left, 5 seconds pass and then a 30-second penalty; the result stops at 0
        // instead of going below it.
        timer.residualTime = 20;
        Harness.Do("wait 5", "hit Evac 20");
        Assert.Equal(0, timer.residualTime);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FuelBurnsEachSecondWarnsOnceAndRunsOutWithoutExplosion()
    {
        var gm = Level(1);
        // stats[0] holds fuel with a maximum of 300. One unit burns per second, and the slider
        // shows value divided by 300.
        var fuel = PlayerData.instance.GetCarOfType(CarType.TRACK3).stats[0];
        Harness.Do("wait 1");
        Assert.Equal(299, fuel.value);
        Assert.Equal(299 / 300f, Find("FuelSlider").GetComponent<Slider>().value, 4);

        // Going from 61 to 60 shows Refill Needed. The popup is gone after 2 seconds and does not
        // come back a second later.
        fuel.value = 61;
        Harness.Do("wait 1");
        Assert.Equal("Refill Needed", Text("PopupMessageText"));
        Harness.Do("wait 2");
        Assert.Null(Find("PopupMessage"));
        Harness.Do("wait 1");
        Assert.Null(Find("PopupMessage"));

        // Fuel runs out after one more second: the GUI hides but the car stays active. Out of Fuel
        // is shown later, and fuel is reset to 300 and saved.
        fuel.value = 1;
        Harness.Do("wait 1");
        Assert.Null(Find("CommonGUI"));
        Assert.True(gm.playerCar.gameObject.activeSelf);
        Harness.Do("wait 2");
        Assert.Equal("Out of Fuel", Text("LoseMessage"));
        Assert.Equal(300, fuel.value);
        PlayerData.instance.LoadData();
        Assert.Equal(300, PlayerData.instance.GetCarOfType(CarType.TRACK3).stats[0].value);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CrashesWearTheTruckWarnOnceAndBreakItWithAnExplosion()
    {
        var gm = Level(1);
        // stats[1] holds repair. An impact of 7.9 costs nothing, while 10 costs 40 of 300.
        var repair = PlayerData.instance.GetCarOfType(CarType.TRACK3).stats[1];
        Harness.Do("hit TRACK3 7.9");
        Assert.Equal(300, repair.value);
        Harness.Do("hit TRACK3 10");
        Assert.Equal(260, repair.value);
        Assert.Equal(260 / 300f, Find("RepairSlider").GetComponent<Slider>().value, 4);

        // From 100, a hit of 10 shows Repair Needed. Two more hits of 8 after the popup closes
        // break the truck with an explosion, and repair is then reset to 300 and saved.
        repair.value = 100;
        Harness.Do("hit TRACK3 10");
        Assert.Equal("Repair Needed", Text("PopupMessageText"));
        Harness.Do("wait 2.1", "hit TRACK3 8");
        Assert.Null(Find("PopupMessage"));

        Harness.Do("hit TRACK3 8");
        Assert.False(gm.playerCar.gameObject.activeSelf);
        Assert.NotNull(Find("Explosion(Clone)"));
        Harness.Do("wait 2.1");
        Assert.Equal("Your Truck is Broken", Text("LoseMessage"));
        Assert.Equal(300, repair.value);
        PlayerData.instance.LoadData();
        Assert.Equal(300, PlayerData.instance.GetCarOfType(CarType.TRACK3).stats[1].value);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FillPointsRefillAndRepairForThoseWhoCanPay()
    {
        Level(1);
        var stats = PlayerData.instance.GetCarOfType(CarType.TRACK3).stats;
        // The fuel station offers a refill for 50. Fill stays disabled with no gold, and leaving
        // the station closes the panel.
        Harness.Do("enter FuelStation");
        Assert.Equal("REFILL", Text("FillMessage"));
        Assert.Equal("50", Text("FillCost"));
        Assert.False(Find("Fill").GetComponent<Button>().interactable);
        Harness.Do("leave FuelStation");
        Assert.Null(Find("FillPanel"));

        // With 100 gold, a refill from 10 brings fuel to 300. The repair station then offers
        // repair for 100 and restores stats[1] to 300.
        PlayerData.Gold = 100;
        stats[0].value = 10;
        Harness.Do("enter FuelStation", "click Fill");
        Assert.Equal(300, stats[0].value);
        Assert.Null(Find("FillPanel"));

        stats[1].value = 10;
        Harness.Do("enter RepairStation");
        Assert.Equal("REPAIR", Text("FillMessage"));
        Assert.Equal("100", Text("FillCost"));
        Harness.Do("click Fill");
        Assert.Equal(300, stats[1].value);
        Assert.Null(Find("FillPanel"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CheckpointsLeadTheTargetAlongTheRoadToTheFinish()
    {
        // The task controller's transform follows the current target. Checkpoint 2 appears only
        // after checkpoint 1 is entered, and after checkpoint 3 the target moves to the Finish.
        var tc = Level(1).taskController;
        Assert.Null(Find("Checkpoint2"));
        Harness.Do("enter Checkpoint1");
        Assert.Null(Find("Checkpoint1"));
        Assert.Equal(Find("Checkpoint2").transform.position, tc.transform.position);
        Harness.Do("enter Checkpoint2", "enter Checkpoint3");
        Assert.Equal(Find("Finish").transform.position, tc.transform.position);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void TowTargetDirtSnowAndTargetMarkerFollowTheCar()
    {
        // In level 9, TowDestination appears only once the KRAZ_Eva is attached, and the target
        // moves to it.
        var gm = Level(9);
        Assert.Null(Find("TowDestination"));
        Harness.Do("enter TowTipLeft KRAZ_Eva", "enter TowTipRight KRAZ_Eva", "click Attach");
        Assert.Equal(Find("TowDestination").transform.position, gm.taskController.transform.position);

        // The dirt and snow zones both set inDirt on entry and clear it on leaving.
        foreach (var zone in new[] { "DirtZone", "SnowZone" })
        {
            Harness.Do("enter " + zone);
            Assert.True(gm.inDirt);
            Harness.Do("leave " + zone);
            Assert.False(gm.inDirt);
        }

        // In level 5 the Finish mesh is hidden while the car is inside and shown again when it
        // leaves.
        Level(5);
        var mesh = Find("Finish").GetComponent<MeshRenderer>();
        Harness.Do("enter Finish");
        Assert.False(mesh.enabled);
        Harness.Do("leave Finish");
        Assert.True(mesh.enabled);
        Assert.Null(EngineHost.lastException);
    }
}
