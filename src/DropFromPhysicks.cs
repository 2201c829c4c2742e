using UnityEngine;

[ExecuteInEditMode]
public class DropFromPhysicks : MonoBehaviour
{
    [ContextMenuItem("Use Physicks", "Switch")]
    public Rigidbody rb;

    /// <summary>
    /// Runs from the Inspector menu on rb; adds a Rigidbody if none exists, then flips gravity.
    /// </summary>
    void Switch()
    {
        if (rb == null)
            rb = GetComponent<Rigidbody>();
        if (rb == null)
            rb = gameObject.AddComponent<Rigidbody>();
        rb.useGravity = !rb.useGravity;
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
