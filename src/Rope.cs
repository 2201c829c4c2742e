/*
 * Draws a straight line renderer between two transforms, refreshing both end points every frame;
 * the width is set once in Start. Both transforms must be assigned, since Start and Update read
 * them without checks.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Rope : MonoBehaviour {

    public Transform startPosition;
    public Transform endPosition;

    [HideInInspector]
    public LineRenderer lr;
    Vector3[] positions;

    public float width = 0.05f;

	void Start () {
        positions = new Vector3[] { startPosition.position, endPosition.position };
        lr = GetComponent<LineRenderer>();
        lr.SetPositions(positions);
        lr.SetWidth(width, width);
    }

    // Update is called once per frame
    void Update ()
    {    
        positions = new Vector3[2] { startPosition.position, endPosition.position };
        lr.SetPositions(positions);
        // Re-enabled each frame, so disabling the renderer elsewhere lasts at most until the next
        // Update.
        lr.enabled = true;
    }
}
