/// <summary>
/// Keeps a part pointed at a target while holding one axis flat. On the chosen world axis, the
/// target is first moved onto the part's coordinate, and then LookAt is called, so the look
/// direction never has a component along that axis.
/// </summary>
[System.Serializable]
public class PartAlwaysLookOneDirection
{
    public UnityEngine.Transform part;
    public UnityEngine.Transform objectToLook;
    public MovingPart.axisOfRotation axisToChangeForPointLook;

    public void Update()
    {

        switch(axisToChangeForPointLook)
        {
            case MovingPart.axisOfRotation.axis_x:
                // The target object is moved as a side effect; for axis_x with the part at x = 3,
                // the target is placed at x = 3 too.
                objectToLook.position = new UnityEngine.Vector3(part.position.x, objectToLook.position.y, objectToLook.position.z);

                break;
            case MovingPart.axisOfRotation.axis_y:
                objectToLook.position = new UnityEngine.Vector3(objectToLook.position.x, part.position.y, objectToLook.position.z);
                break;
            case MovingPart.axisOfRotation.axis_z:
                objectToLook.position = new UnityEngine.Vector3(objectToLook.position.x, objectToLook.position.y, part.position.z);
                break;
        }

        part.LookAt(objectToLook);
    }
}
