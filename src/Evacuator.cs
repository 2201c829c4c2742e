/*
 * Attaches one rigidbody to both configurable joints, so it is held from the left and the right.
 */
using UnityEngine;

public class Evacuator : MonoBehaviour {

	public ConfigurableJoint LeftJoint;
	public ConfigurableJoint RightJoint;

	public void Join (Rigidbody rb)
	{
		LeftJoint.connectedBody = rb;
		RightJoint.connectedBody = rb;
	}
}
