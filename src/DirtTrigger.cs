/*
 * Sets GameManager's inDirt flag true while a collider tagged Player enters or stays in this
 * trigger, and false when it leaves.
 */
using UnityEngine;

public class DirtTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag=="Player")
        {
            GameManager.instance.inDirt = true;
        }
    }

    /// <summary>
    /// Repeating the set each physics step turns the flag back on if another dirt trigger's exit
    /// cleared it while this one still overlaps.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.inDirt = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.instance.inDirt = false;
        }
    }
}
