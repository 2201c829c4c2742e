/*
 * Serializable save container for the player's progress, level records, steering settings,
 * tutorial flags stored as ints, fog-of-war bytes and owned cars.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public int currentCar;
    public int playerLevel;
    public int missionLevel;

    public int highestLevelStory;
    public int highestLevelCareer;

    public int steeringType;

    public int tutorialCompleted;
    public int tutorialCompletedLogging;
    public int tutorialCompletedTow;
    public int menuSteeringChoose;

    public byte[] fogOfWarData;
    public PlayerCar[] cars;

}
