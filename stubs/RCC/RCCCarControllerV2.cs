// Stand-in for the RCC (Realistic Car Controller) asset's car controller: only the fields the game
// sets and reads. No vehicle simulation.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float engineTorque = 200f;
    public float maxspeed = 100f;
    public float brake = 200f;
    public float brakeInput;

    public bool automaticGear = true;
    public bool changingGear;
    public bool reverseGear;
    public int currentGear;
    public bool difflock;

    public bool steeringWheelControl;
    public bool useAccelerometerForSteer;
    public bool headLightsOn;

    public bool towOn;
    public bool towCoupled;

    /// <summary>
    /// Applies the brake input: a braking car stops.
    /// </summary>
    public void Braking()
    {
        if (brakeInput > 0f)
            GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
