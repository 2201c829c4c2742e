/*
 * Serializable description of one mission: start and finish transforms, reward, required item and
 * count, required car and trailer, optional time limit, and rain or night weather. A task can be
 * filled field by field, copied from another task, or built from a route and reward.
 */
using System;
using UnityEngine;

[Serializable]
public class Task
{
    public Task()
    {

    }

    /// <summary>
    /// Copies every field, but the Transform fields are references, so the copy shares the same
    /// start and finish objects with the original.
    /// </summary>
    public Task(Task original)
    {
        StartPosition     = original.StartPosition;
        FinishPosition    = original.FinishPosition;
        reward            = original.reward;
        description       = original.description;
        actionRequired    = original.actionRequired;
        itemsRequired     = original.itemsRequired;
        isSpecialAuto     = original.isSpecialAuto;
        specialAuto       = original.specialAuto;
        isOnTimer         = original.isOnTimer;
        time              = original.time;
        rain              = original.rain;
        night             = original.night;
        trailerType = original.trailerType;
    }

    /// <summary>
    /// Used for generated missions: no description, one Default item, the given car required, and
    /// no timer.
    /// </summary>
    public Task(Transform startPosition, Transform finishPosition, int missionReward, CarType carType,  TrailerType trailerType)
    {
        StartPosition     = startPosition;
        FinishPosition    = finishPosition;
        reward            = missionReward;
        description       = string.Empty;
        actionRequired    = ItemType.Default;
        itemsRequired     = 1;
        isSpecialAuto     = true;
        specialAuto       = carType;
        isOnTimer         = false;
        time              = 0;
        // Weather is rolled per constructed task: about a 10% chance of rain and a 30% chance of
        // night.
        rain              = UnityEngine.Random.value < 0.1f;
        night             = UnityEngine.Random.value < 0.3f;
        this.trailerType = trailerType;
    }

    public string      description;
    public Transform   StartPosition;
    public Transform   FinishPosition;
    public int         reward;
    public ItemType    actionRequired;
    public int         itemsRequired     = 1;
    public bool        isSpecialAuto     = true;
    public TrailerType trailerType;
    public CarType     specialAuto;
    public bool        isOnTimer;
    public int         time;
    public bool        rain;
    public bool        night;
}
