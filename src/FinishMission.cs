/*
 * Completes the current mission when a Player-tagged collider enters, except for Harvest tasks,
 * and for Evacuate tasks only while the player drives an Evac car whose TowController holds a car.
 */
using UnityEngine;

public class FinishMission : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (GameManager.instance.taskController.currentTask.actionRequired != ItemType.Evacuate || 
                (GameManager.instance.playerCar.type == CarType.Evac &&
                GameManager.instance.playerCar.GetComponent<TowController>().car != null))
            {
                if (GameManager.instance.taskController.currentTask.actionRequired != ItemType.Harvest)
                {
                    GameManager.instance.taskController.CompleteMission();
                }
            }
        }
    }
}
