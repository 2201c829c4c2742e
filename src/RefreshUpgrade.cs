/*
 * When it starts, adds 300 per upgrade level of the current car to the sibling controller's engine
 * torque and brake, so level 2 adds 600. It then removes itself so this happens once.
 */
using UnityEngine;

public class RefreshUpgrade : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        
        var c = GetComponent<RCCCarControllerV2>();
        var PlayerCar = PlayerData.instance.GetCurrentCar();
        if (PlayerCar != null)
        {
            c.engineTorque += 300 * PlayerCar.engineUpgrade;
            c.brake += 300 * PlayerCar.brakeUpgrade;
        }
        Destroy(this);      
    }
}
