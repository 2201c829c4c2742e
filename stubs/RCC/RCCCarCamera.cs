// Stand-in for the RCC (Realistic Car Controller) asset's follow camera: the car it follows.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}
