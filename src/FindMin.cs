/*
 * Editor context-menu tool that creates a marker object at this object's position, lowered to the
 * lowest bound among its own and its child renderers.
 */
using UnityEngine;
using System.Linq;

public class FindMin : MonoBehaviour {

	[ContextMenu("Find")]
	void Find ()
	{
		Renderer[] r = GetComponentsInChildren<Renderer>();
		float Ymin = Mathf.Min(r.Select(rend => rend.bounds.min.y).ToArray());
		Vector3 NewPos = transform.position;
		NewPos.y = Ymin;
		Transform g = new GameObject(name+"_Ymin").transform;
		g.position = NewPos;
	}
}
