using UnityEngine;

/// <summary>
/// A car in the scene: its type, the object that is shown for it and the cargo it can carry.
/// </summary>
public class CarView : MonoBehaviour
{
    public CarType type;
    public GameObject view;

    [Header("Cargo")]
    public GameObject logs;
    public GameObject barrels;
    public GameObject oil;

    [Tooltip("Fuel taken each second")]
    public float fuelConsumption = 1f;
}
