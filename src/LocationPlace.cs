/*
 * Labels a scene object with a PlaceType for FreeRideController lookups.
 */
using UnityEngine;

public class LocationPlace : MonoBehaviour
{
    public PlaceType placeType;
}
