/*
 * Runs the active mission. It picks the story array or builds a free-ride task from PlayerData,
 * then shows its text and moves the finish marker. Completion raises MissionCompleted, unlocks the
 * next level, and opens the win screen. Three counters track trees chopped, delivered and loaded
 * for the current task.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public partial class TaskController : MonoBehaviour
{
	/// <summary>
	/// Story mode reads the story array; every other mode reads career.
	/// </summary>
	private Task[] tasks
	{
		get
		{
            if(PlayerData.GameMode == GameMode.Story)
                return story;
            
            return career;
		}
	}

	public WinScreen win_screen;
	public GameObject lose_screen;
	public TextManager textManager;
	public GameObject[] gameGUI;
	public GameObject FiishPrefab;
	public DamageController damage;
	public MissionPoints MP;


    //Tasks
	public Task[] career;
	public Task[] story;
	public FreeRideController freeRideController;
	public Task currentTask;

	/// <summary>
	/// Raised first thing in CompleteMission; Timer subscribes so that a later timeout no longer
	/// ends the game.
	/// </summary>
	public Action MissionCompleted;
	public Action<ItemType> ItemIncremented;
	public int ID;
    public GameObject TutorialGO;
    public Timer timer;

    //Task state
    private int currentTreesChoped   = 0;
	private int currentTreeDelivered = 0;
	private int currentLogInCar      = 0;

	private Vector3 tmpVect3 = Vector3.zero;

	public int CurrentTreesChoped
	{
		get { return currentTreesChoped; }
		set { currentTreesChoped = value; }
	}

	public int CurrentTreeDelivered
	{
		get { return currentTreeDelivered; }
		set { currentTreeDelivered = value; }
	}

	public int CurrentLogInCar
	{
		get { return currentLogInCar; }
		set { currentLogInCar = value; }
	}


	public void Init()
	{
		Debug.Log(PlayerData.missionLevel);
		// missionLevel counts from 1 while the arrays count from 0, so level 3 loads index 2.
		SetMission(PlayerData.missionLevel - 1);
	}

	public void SetNewTarget(Transform target)
	{
		transform.position    = target.position;
		currentTask.StartPosition = target;
	}

	public void Teleport()
	{
		// Places the player 10 units behind the finish point along the player's current facing.
		GameManager.instance.playerTransform.position = currentTask.FinishPosition.position - GameManager.instance.playerTransform.forward*10f;
	}

	public void SetMission(int id)
	{
        if(PlayerData.GameMode == GameMode.Story)
        {
            // Story tasks are copied, so later edits such as SetNewTarget change only currentTask,
            // not the stored array entry.
            currentTask = new Task(tasks[id]);
            ID          = id;
        } else {
            // Free-ride tasks are built from the start and end places, reward, car and trailer
            // saved in PlayerData.
            currentTask = new Task(freeRideController.GetPlaceByType(PlayerData.instance.startMissionPlace.placeType).transform,
                                   freeRideController.GetPlaceByType(PlayerData.instance.endMissionPlace.placeType).transform,
                                   PlayerData.instance.missionReward,
                                   PlayerData.SelectedCarType,
                                   PlayerData.instance.missionTrailer.type);
        }

        Debug.Log(currentTask.trailerType.ToString() + "  " + PlayerData.instance.missionTrailer.type.ToString());
        // Descriptions from text assets carry a literal backslash-n sequence, which becomes a real
        // line break here.
        textManager.ShowText(currentTask.description.Replace("\\n", "\n"));
        FiishPrefab.transform.position = currentTask.FinishPosition.position;
	}

	public void AddGold(int reward)
	{
		PlayerData.Gold += reward;
	}

	private void OnDrawGizmos()
	{
	}

	[ContextMenu("Complete Mission")]
	public void CompleteMission(float delay)
	{
		// Schedules completion by method name after delay seconds.
		Invoke("CompleteMission", delay);
	}

	[ContextMenu("Complete Mission")]
	public void CompleteMission()
	{
		MissionCompleted();
		// Unlocks only when replaying the highest unlocked level below 20, e.g. missionLevel 5
		// with HighestLevel 5 gives HighestLevel 6, then saves.
		if(PlayerData.missionLevel == PlayerData.HighestLevel && PlayerData.missionLevel < 20)
		{
			Debug.Log("highest level incremented ");
			PlayerData.HighestLevel++;
			PlayerData.instance.SaveData();
		}

        AudioManager.instance.PlaySound("win");
        GameManager.instance.commonGUI.SetActive(false);
        win_screen.Show(currentTask.reward);
	}

	public void ResetTaskCounters()
	{
		CurrentLogInCar      = 0;
		CurrentTreeDelivered = 0;
		CurrentTreesChoped   = 0;
	}
}
