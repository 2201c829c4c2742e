/*
 * Hands the task controller the next target when a Player-tagged collider first enters, then shows
 * that target and hides this checkpoint; the reached flag blocks any repeat trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField]
    private Transform newTarget;

    private bool reached;


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (!reached)
            {
                reached = true;
                GameManager.instance.taskController.SetNewTarget(newTarget);
                newTarget.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }
}
