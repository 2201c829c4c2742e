/*
 * When this object touches a collider named Terrain, it ends the session, shows the lost-log
 * message and hides every Rope line renderer.
 */
using UnityEngine;

public class Log : MonoBehaviour {
    private void OnCollisionEnter(Collision collision) {
        if (collision.collider.name == "Terrain") {
            GameManager.instance.GameOver();
            GameManager.instance.lostLogMessage.SetActive(true);

            var rops = FindObjectsOfType<Rope>();

            foreach (var rop in rops) {
                rop.lr.enabled = false;
            }
        }
    }
}
