/*
 * Clicks Story and then level 1 through the harness, waits two seconds, and checks that the Game
 * scene is running story mission 1 with its special car as the player's car and the mission text
 * on screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StoryLevelOneButtonStartsMissionOne()
    {
        Harness.Start();
        Harness.Do("click Story", "click 1", "wait 2");

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        var gm = GameManager.instance;
        var mission = gm.taskController.story[0];
        Assert.Equal(CarType.TRACK3, mission.specialAuto);
        Assert.Equal(mission.specialAuto, gm.playerCar.type);
        Assert.True(gm.playerCar.gameObject.activeInHierarchy);
        // Exactly one car in gm.cars may be active at mission start: the player's.
        Assert.Single(gm.cars, car => car.gameObject.activeSelf);
        Assert.Equal("Welcome to the valley!\nDrive along the road to the village.",
            GameObject.Find("Description").GetComponent<Text>().text);
        Assert.Null(EngineHost.lastException);
    }
}
