/*
 * Drives whole game scenarios through the Harness helpers and checks what the game leaves behind:
 * car setup and rescue, pausing and loading, level progress, tutorials, popups, the map and the
 * debug overlay. Each test opens a level or the menu with Level or Harness.Start and feeds
 * Harness.Do a run of command strings such as clicks, waits, key presses and typed text. It then
 * asserts on GameManager.instance, PlayerData, Time.timeScale, the active scene and objects found
 * by name. Saved values are checked by clearing the static field and calling LoadData, so the
 * value must come back from storage. Every test ends by asserting that EngineHost.lastException is
 * null, so any exception reported during the run fails it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class GameFlowTests
{
    [Fact]
    public void RescuePutsTheCarOnTheNearestRespawnPointAndHoldsItForThreeSeconds()
    {
        var gm = Level(1);
        var body = gm.playerCar.GetComponent<Rigidbody>();
        var point = Find("RespawnPoint4").transform;
        // The car is placed 20 units off RespawnPoint4 on x and z and given speed, so the Rescue
        // click must move it exactly onto that point and zero its velocity.
        gm.playerTransform.position = point.position + new Vector3(20, 0, 20);
        body.velocity = Vector3.right;
        Harness.Do("click Rescue");

        Assert.Equal(point.position, gm.playerTransform.position);
        Assert.Equal(Vector3.zero, body.velocity);
        // Velocity set at 2.5 s is cleared again by 2.6 s, while velocity set at 3.1 s survives to
        // 3.2 s, so the hold ends after 2.5 s and before 3.2 s from the click.
        Harness.Do("wait 2.5");
        body.velocity = Vector3.right;
        Harness.Do("wait 0.1");
        Assert.Equal(Vector3.zero, body.velocity);
        Harness.Do("wait 0.5");
        body.velocity = Vector3.right;
        Harness.Do("wait 0.1");
        Assert.Equal(Vector3.right, body.velocity);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void LowGearDiffLockSteeringGearAndUpgradesSetTheCar()
    {
        Harness.Start();
        // The engine upgrade is saved before story level 1 opens, and the torque of 2700 and brake
        // of 2300 are the values expected with it in place.
        PlayerData.instance.GetCarOfType(CarType.TRACK3).engineUpgrade = 3;
        PlayerData.instance.SaveData();
        Harness.Do("click Story", "click 1", "wait 0.5");
        var rcc = GameManager.instance.playerCar.GetComponent<RCCCarControllerV2>();
        Assert.Equal(2700, rcc.engineTorque);
        Assert.Equal(2300, rcc.brake);

        // Low gear sets torque from 2700 to 5400 and maxspeed to 30 and turns off the automatic
        // gearbox, and its LowOff button is then no longer found. LowOn restores 2700, 60 and
        // automatic.
        Harness.Do("click LowOff");
        Assert.Equal((5400f, 30f, false), (rcc.engineTorque, rcc.maxspeed, rcc.automaticGear));
        Assert.Null(Find("LowOff"));
        Harness.Do("click LowOn");
        Assert.Equal((2700f, 60f, true), (rcc.engineTorque, rcc.maxspeed, rcc.automaticGear));
        Assert.NotNull(Find("LowOff"));

        // Diff lock also turns off the automatic gearbox, and each click removes the button that
        // was pressed.
        Harness.Do("click DiffLockOff");
        Assert.True(rcc.difflock && !rcc.automaticGear && Find("DiffLockOff") == null);
        Harness.Do("click DiffLockOn");
        Assert.True(!rcc.difflock && rcc.automaticGear && Find("DiffLockOn") == null);

        // The three steering buttons set the accelerometer and wheel flags in turn. After
        // SteerButtons, clearing steeringType and reloading gives 3, so that choice was saved as
        // 3.
        Harness.Do("click Pause", "click SteerTilt");
        Assert.True(rcc.useAccelerometerForSteer && !rcc.steeringWheelControl);
        Harness.Do("click SteerWheel");
        Assert.True(!rcc.useAccelerometerForSteer && rcc.steeringWheelControl);
        Harness.Do("click SteerButtons");
        Assert.True(!rcc.useAccelerometerForSteer && !rcc.steeringWheelControl);
        PlayerData.steeringType = 0;
        PlayerData.instance.LoadData();
        Assert.Equal(3, PlayerData.steeringType);

        Level(4);
        rcc = GameManager.instance.playerCar.GetComponent<RCCCarControllerV2>();
        // In level 4 the first Gear click selects reverse in gear 1 with manual shifting, and the
        // second click returns to forward with the automatic gearbox.
        Harness.Do("click Gear");
        Assert.True(rcc.reverseGear && rcc.currentGear == 1 && !rcc.automaticGear);
        Harness.Do("click Gear");
        Assert.True(!rcc.reverseGear && rcc.automaticGear);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void PauseRestartAndMenuGoThroughTheLoadingScreen()
    {
        var gm = Level(1);
        // Pause stops time at timeScale 0, and Resume puts it back at 1.
        Harness.Do("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Harness.Do("click Resume");
        Assert.Equal(1f, Time.timeScale);

        // Restarting from the pause menu shows the loading screen with its Progress slider at 0.9.
        // After 0.1 s a new GameManager exists and timeScale is 1, even though the game was paused
        // when Restart was clicked.
        Harness.Do("click Pause", "click PauseRestart", "show");
        Assert.NotNull(Find("LoadingBack"));
        Assert.Equal(0.9f, Find("Progress").GetComponent<Slider>().value);
        Harness.Do("wait 0.1");
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal(1f, Time.timeScale);

        Harness.Do("click Pause", "click PauseMenu", "wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);

        Harness.Do("click Story", "click 1", "wait 0.5");
        // Loading.LoadLevel called directly while timeScale is 0 must also leave timeScale at 1
        // once the menu scene is active.
        Time.timeScale = 0;
        Loading.LoadLevel("Menu");
        Harness.Do("wait 0.1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void NextLevelSavesAndStartsTheFollowingMissionUntilTheLast()
    {
        Level(1);
        // Finishing level 1 and pressing NextLevel moves to mission 2, saves it, and leaves the
        // new player car's logs object active.
        Harness.Do("enter Finish", "click NextLevel", "wait 0.5");
        Assert.Equal(2, PlayerData.missionLevel);
        Assert.True(GameManager.instance.playerCar.logs.activeSelf);
        PlayerData.missionLevel = 0;
        PlayerData.instance.LoadData();
        Assert.Equal(2, PlayerData.missionLevel);

        // From level 20, NextLevel returns to the menu instead, and missionLevel stays at 20.
        Level(20);
        Harness.Do("enter Finish", "click NextLevel", "wait 0.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(20, PlayerData.missionLevel);

        Harness.Start();
        // A free-ride job also goes back to the menu after NextLevel rather than starting another
        // level.
        Harness.Do("click FreeRide", "click Go", "click Job1", "wait 0.5", "enter Finish", "click NextLevel", "wait 0.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FirstTutorialCompletionIsSavedAndAnnouncedOnce()
    {
        var gm = Level(1);
        int raised = 0;
        // The handler counts announcements. Completing through the TutorialOk click and then
        // calling TutorialCompleted again must raise the event only once.
        PlayerData.TutorialComplitedEvent += () => raised++;
        Harness.Do("click TutorialOk");
        gm.TutorialCompleted();

        Assert.Equal(1, raised);
        Assert.Null(Find("Tutorial"));
        // tutorialCompleted comes back as 1 after it is cleared and reloaded, so the completion
        // was saved.
        PlayerData.tutorialCompleted = 0;
        PlayerData.instance.LoadData();
        Assert.Equal(1, PlayerData.tutorialCompleted);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void PopupsAppearAboveThePlayerAndGoBackToAGrowingPool()
    {
        var gm = Level(1);
        // The first popup uses the object named Popup1 and sits 0.2 units along the player's up
        // direction from the player.
        gm.Popup("one");
        var first = Find("Popup1");
        Assert.Equal("one", first.GetComponentInChildren<Text>().text);
        Assert.Equal(gm.playerTransform.position + gm.playerTransform.up * 0.2f, first.transform.position);
        // The third popup comes from a new PopupTemplate clone parented to Popup, so the pool
        // grows when its objects are taken.
        gm.Popup("two");
        gm.Popup("three");
        var clone = Find("PopupTemplate(Clone)");
        Assert.Equal("three", clone.GetComponentInChildren<Text>().text);
        Assert.Same(Find("Popup").transform, clone.transform.parent);

        // After 1.6 s neither Popup1 nor the clone is found, and the next popup takes Popup1
        // again.
        Harness.Do("wait 1.6");
        Assert.Null(Find("Popup1"));
        Assert.Null(Find("PopupTemplate(Clone)"));
        gm.Popup("four");
        Assert.Equal("four", Find("Popup1").GetComponentInChildren<Text>().text);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void MapPausesPlacesTheMarksAndClosesAgain()
    {
        var gm = Level(1);
        var map = Object.FindObjectOfType<MapPopup>();
        // Opening the map pauses time and enables the map camera. Each mark's anchoredPosition
        // must equal the map camera's screen position of its target, and the cast to Vector2 drops
        // the depth.
        Harness.Do("click Map");

        Assert.Equal(0f, Time.timeScale);
        Assert.True(map.MapCamera.enabled);
        Assert.Equal("Map [X] ", map.name);
        Assert.Equal((Vector2)map.MapCamera.WorldToScreenPoint(gm.playerTransform.position), map.PlayerMark.anchoredPosition);
        Assert.Equal((Vector2)map.MapCamera.WorldToScreenPoint(Find("Finish").transform.position), map.TargetMark.anchoredPosition);
        Assert.Equal((Vector2)map.MapCamera.WorldToScreenPoint(Find("(1) Garage").transform.position), map.GarageMarks[0].anchoredPosition);
        Assert.Equal((Vector2)map.MapCamera.WorldToScreenPoint(Find("(5) GasStation").transform.position), map.GasStationMarks[0].anchoredPosition);
        // Closing the map restores timeScale 1, disables the camera and hides MapBack.
        Harness.Do("click CloseMap");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(map.MapCamera.enabled);
        Assert.Null(Find("MapBack"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void HarvestTutorialSlidesAdvanceOnClickAndHideAfterTheLast()
    {
        Level(5);
        // Level 5 opens on the first harvest slide. Each TutorialNext click shows the next slide,
        // and the fourth click hides the tutorial.
        Assert.Equal("Drive to the forest.", Text("HarvestTutorialText"));
        Harness.Do("click TutorialNext");
        Assert.Equal("Move the boom with the left stick.", Text("HarvestTutorialText"));
        Harness.Do("click TutorialNext", "click TutorialNext");
        Assert.Equal("Push the left stick left to drop it.", Text("HarvestTutorialText"));
        Harness.Do("click TutorialNext");
        Assert.Null(Find("HarvestTutorial"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DebugOverlayJumpsToTheTypedLevel()
    {
        // With Level's second argument true, TestInfo reports the level and regime, and each T
        // press toggles TestBack.
        Level(1, true);
        Assert.Equal("LEVEL: 1\nREGIME: Story\n", Text("TestInfo"));
        Harness.Do("key T");
        Assert.NotNull(Find("TestBack"));
        Harness.Do("key T");
        Assert.Null(Find("TestBack"));

        // Typed text without a number closes the input but leaves missionLevel at 1. "lvl 20"
        // jumps to level 20 with the Evac car and saves 20.
        Harness.Do("key M", "type MissionInput level", "key Return", "wait 0.5");
        Assert.Null(Find("MissionInput"));
        Assert.Equal(1, PlayerData.missionLevel);

        Harness.Do("key M", "type MissionInput lvl 20", "key Return", "wait 0.5");
        Assert.Equal("LEVEL: 20\nREGIME: Story\n", Text("TestInfo"));
        Assert.Equal(CarType.Evac, GameManager.instance.playerCar.type);
        PlayerData.missionLevel = 0;
        PlayerData.instance.LoadData();
        Assert.Equal(20, PlayerData.missionLevel);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DebugOverlayDoesNothingInARelease()
    {
        // Called without the second argument, Level leaves the overlay off, so M and T create none
        // of its objects.
        Level(1);
        Harness.Do("key M", "key T");
        Assert.Null(Find("TestInfo"));
        Assert.Null(Find("MissionInput"));
        Assert.Null(Find("TestBack"));
        Assert.Null(EngineHost.lastException);
    }
}
