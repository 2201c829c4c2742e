/*
 * Hides this object's mesh while a Player-tagged collider is inside its trigger and shows it again
 * when that collider leaves.
 */
using UnityEngine;

public class PlayerCloseToTarget : MonoBehaviour
{
    private MeshRenderer mesh;
    // Start is called before the first frame update
    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            mesh.enabled = false;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            mesh.enabled = true;
        }
    }
}
