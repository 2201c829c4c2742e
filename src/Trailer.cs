/*
 * Serializable pairing of a trailer type with its delivered cost.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Trailer
{
    public TrailerType type;
    public int deliveredCost;
}
