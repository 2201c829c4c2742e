/*
 * Serializable place with a type, display name and delivery payout.
 */
using UnityEngine;

[System.Serializable]
public class PlaceOfInterest
{
    public PlaceType placeType;
    public string name;
    public int deliveredCost;
}
