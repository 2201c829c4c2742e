/*
 * Ends the session without an explosion and without changing the message when a Player-tagged
 * object enters this trigger.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            GameManager.instance.GameOver(string.Empty, false);
        }
    }

}
