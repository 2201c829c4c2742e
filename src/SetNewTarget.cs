/*
 * When the player's tow controller reports a coupled car, points the task controller at this
 * object's target and activates it. The handler stays subscribed, so every coupling repeats both
 * steps.
 */
using UnityEngine;

public class SetNewTarget : MonoBehaviour
{
    [SerializeField]
    private Transform newTarget;
    TowController tow;
    void Start()
    {
        tow = GameManager.instance.playerTransform.GetComponent<TowController>();
        tow.CarCoupled += (name) =>
        { 
            GameManager.instance.taskController.SetNewTarget(newTarget);
            newTarget.gameObject.SetActive(true);
        };
    }
}
