/*
 * Aims a piston body at its end transform and can stretch it between two transforms, then
 * refreshes any attached line parts. Init aims the part once. The owner calls UpdatePiston each
 * frame, and it logs an error instead of acting when part, pos1 or pos2 is unset.
 */
using UnityEngine;

[System.Serializable]
public class Piston
{
    public string pistonName;
    public Transform part;
    public Transform pos1;
    public Transform pos2;
    public bool updatePistonSize;
    public MovingPart.axisOfRotation axisToRotate;
    public System.Collections.Generic.List<ActivePistonPart> activePistonParts;

    public  void Init()
    {
        // Unlike UpdatePiston, this does not check for unset references, so part must be assigned
        // before Init.
        part.LookAt(pos2);
    }

    public void UpdatePiston()
    {
        if(part && pos1 && pos2)
        {
            if (updatePistonSize)
            {

                // Length uses only the world x separation: pos1.x = 1 and pos2.x = 4 give an x
                // scale of 3, whatever the y or z distance.
                var distance = UnityEngine.Mathf.Abs(pos1.position.x - pos2.position.x);

                part.localScale = new UnityEngine.Vector3(distance, part.localScale.y, part.localScale.z);

                // Centres the stretched body at the midpoint of the two ends.
                part.position = (pos1.position + pos2.position) / 2;
            }

            // Every case makes the same LookAt call, so the chosen axis does not change the
            // result.
            switch (axisToRotate)
            {
                case MovingPart.axisOfRotation.axis_x:
                    part.LookAt(pos2);
                    break;
                case MovingPart.axisOfRotation.axis_y:
                    part.LookAt(pos2);
                    break;
                case MovingPart.axisOfRotation.axis_z:
                    part.LookAt(pos2);
                    break;
            }

            // activePistonParts must be non-null here, because Count is read before the loop.
            if (activePistonParts.Count > 0)
            {
                foreach (var act in activePistonParts)
                {
                    act.Update();
                }
            }
        }
        else UnityEngine.Debug.LogError(pistonName + " not setuped correctly!!!");
    }
}
