/*
 * Editor tool that lifts this object to a height of 256, casts a ray straight down, and snaps it
 * onto whatever it hits if that is tagged Terrain.
 */
using UnityEngine;

public class CheckPointInstaller : MonoBehaviour
{

    [ContextMenu("Set")]
    public void Set()
    {
        Up();

        Ray ray = new Ray(transform.position, Vector3.down);

        RaycastHit hit;
        Physics.Raycast(ray, out hit);

        // A missed raycast leaves hit.collider null, so the object simply stays at the raised
        // height.
        if (hit.collider != null && hit.collider.gameObject.CompareTag("Terrain"))
        {
            transform.position = hit.point ;
        }
    }

    private void Up()
    {
        var v3 = transform.position;
        v3.y = 256f;
        transform.position = v3;
    }
}
