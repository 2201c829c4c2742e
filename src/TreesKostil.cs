/*
 * At start, wraps each transform under this object in a new "Tree N" parent under treesContainer,
 * with a rotated log instance at its position, and disables every collider found.
 */
using UnityEngine;

public class TreesKostil : MonoBehaviour
{
    public Transform treesContainer;
    public GameObject log;

    void Start()
    {
        // The array holds this object's own transform first and then every nested descendant; it
        // is fixed, so reparenting inside the loop doesn't change it.
        Transform[] objects = gameObject.GetComponentsInChildren<Transform>();
        int i = 0;
        foreach (Transform obj in objects)
        {
            Collider[] colliders = obj.GetComponentsInChildren<Collider>();
            if (colliders.Length > 0)
            {
                foreach (Collider collider in colliders)
                {
                    collider.enabled = false;
                }
            }
            GameObject main = new GameObject("Tree " + i++);
            main.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z);
            GameObject newLog = Instantiate(log, main.transform.position, Quaternion.Euler(-90, 0, 0));
            main.transform.SetParent(treesContainer);
            obj.transform.SetParent(main.transform);
            newLog.transform.SetParent(main.transform);
        }
    }
}
