// Stand-in for the RCC (Realistic Car Controller) asset's tow dashboard button: pressing it lets the
// tow truck go of its car.
using System;
using UnityEngine;

public class RCCUIDashboardButton : MonoBehaviour
{
    public RCCCarControllerV2 carController;

    public event Action CarDecouple;

    public void OnClicked()
    {
        carController.towCoupled = false;
        if (CarDecouple != null)
            CarDecouple();
    }
}
