/*
 * Remembers the last object tagged CarToEvacuate that entered this trigger and clears it when one
 * leaves.
 */
using UnityEngine;

public class Tow : MonoBehaviour
{
    public GameObject carToEvacuate;
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "CarToEvacuate")
            carToEvacuate = other.gameObject;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "CarToEvacuate")
            carToEvacuate = null;
    }

}
