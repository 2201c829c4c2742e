using UnityEngine;

/// <summary>
/// The harvester's grab: holds the loose log that comes into its reach and drops it on BrosokLog,
/// which counts the log toward the harvest task.
/// </summary>
public class HarvestTree : MonoBehaviour
{
    public Transform holdPoint;
    public float completeDelay = 1f;

    private Rigidbody heldLog;

    private void OnTriggerEnter(Collider other)
    {
        Rigidbody log = other.attachedRigidbody;
        if (log == null || heldLog != null || !other.CompareTag("Log"))
            return;

        heldLog = log;
        heldLog.isKinematic = true;
        heldLog.transform.SetParent(holdPoint);
        heldLog.transform.localPosition = Vector3.zero;
        GameManager.instance.taskController.CurrentTreesChoped++;
        GameManager.instance.taskController.CurrentLogInCar++;
    }

    public void BrosokLog()
    {
        if (heldLog == null)
            return;

        heldLog.isKinematic = false;
        heldLog.transform.SetParent(null);
        heldLog = null;

        TaskController taskController = GameManager.instance.taskController;
        taskController.CurrentLogInCar--;
        if (taskController.currentTask.actionRequired != ItemType.Harvest)
            return;

        taskController.CurrentTreeDelivered++;
        if (taskController.CurrentTreeDelivered == taskController.currentTask.itemsRequired)
        {
            taskController.CompleteMission(completeDelay);
        }
    }
}
