/*
 * Ends the session with the default explosion and message when a Player-tagged object enters this
 * trigger.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameManager.instance.GameOver();
        }
    }
}
