/*
 * Sets GameManager's inDirt flag while a collider tagged Player is inside this trigger and clears
 * it when the collider leaves; the Stay handler sets it again on each physics step.
 */
using UnityEngine;

public class SnowTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = false;
    }
}
