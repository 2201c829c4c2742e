/*
 * Returns the first configured LocationPlace with a matching PlaceType; First throws when none
 * matches.
 */
using UnityEngine;
using System.Linq;

public class FreeRideController : MonoBehaviour
{
    [SerializeField]
    private LocationPlace[] locationPlaces;

    public LocationPlace GetPlaceByType(PlaceType placeType)
    {
        return locationPlaces.First(x => x.placeType == placeType);
    }
}
