/*
 * Rotates one transform about a chosen local axis, driven by a cross-platform input axis and
 * scaled by speed and frame time. Its owner calls UpdatePart each frame. The method reads the axis
 * and may trigger a log action on a harvest component. It then either rotates the part or, when
 * limits are on and the part is within limitCondition degrees of a bound, snaps it exactly onto
 * that bound. The three axis cases run the same logic and differ only in which Euler component
 * they read and overwrite.
 */
using UnityEngine;

[System.Serializable]
public class MovingPart
{
    /// <summary>
    /// Also used by Piston and PartAlwaysLookOneDirection to pick an axis.
    /// </summary>
    public enum axisOfRotation { axis_x, axis_y, axis_z }

    [Header("Part Options")]
    public Transform part;
    public float speedAngle;
    public axisOfRotation current_axis;


    [Header("Limit options")]
    public bool isLimited;
    public float minAngle;
    public float maxAngle;
    /// <summary>
    /// Tolerance in degrees on either side of minAngle or maxAngle; inside it, the part is set onto
    /// the bound instead of rotated.
    /// </summary>
    public float limitCondition;

    [Header("Input options")]
    public string InputAxesName;


    /// <summary>
    /// Latest input reading, refreshed at the start of each UpdatePart call.
    /// </summary>
    float axisValue;
    /// <summary>
    /// Must be assigned whenever InputAxesName is "LeftJHor", because UpdatePart calls it without a
    /// null check.
    /// </summary>
    public HarvestTree harvestTreeSkr; 

    public void UpdatePart()
    {
        // An empty axis name means the part is not driven by input and keeps its rotation.
        if (InputAxesName == string.Empty)
            return;
            axisValue = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis(InputAxesName);

        // Only for this axis name, a negative reading calls BrosokLog on every call where the
        // stick stays negative, not just once.
        if(InputAxesName == "LeftJHor" )
        {
            if(axisValue < 0)
            harvestTreeSkr.BrosokLog();
        }

        float minAngleVal = 0;
        float maxAngleVal = 0;
        float clMinMaxAngles = UnityEngine.Mathf.DeltaAngle(maxAngle, minAngle);

        // Zero input leaves the rotation untouched, so the limit checks run only while the axis is
        // held.
        if (axisValue != 0)
        {
            switch (current_axis)
            {
                case axisOfRotation.axis_x:

                    // DeltaAngle returns the shortest signed difference in the range -180 to 180,
                    // so wraparound is handled: a current angle of 350 against minAngle 10 gives
                    // 20.
                    minAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.x, minAngle);
                    maxAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.x, maxAngle);
                    UnityEngine.Debug.Log(maxAngleVal);
                    UnityEngine.Debug.Log(minAngleVal);

                        // Example: with maxAngle 60 and limitCondition 5, a current x of 57 gives
                        // maxAngleVal 3, which is inside (-5, 5). Positive input then sets x to
                        // exactly 60, and further positive input keeps it there.
                        if (axisValue > 0 && isLimited && maxAngleVal < limitCondition && maxAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(maxAngle, part.localRotation.eulerAngles.y, part.localRotation.eulerAngles.z);
                        }
                        else if (axisValue < 0 && isLimited && minAngleVal < limitCondition && minAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(minAngle, part.localRotation.eulerAngles.y, part.localRotation.eulerAngles.z);
                        }
                        else if (axisValue != 0)
                        {
                            // Rotate works in local space by default; the step is speedAngle *
                            // axisValue * deltaTime degrees, e.g. 45 * 1 * 0.02 = 0.9 degrees this
                            // frame.
                            part.Rotate(new UnityEngine.Vector3(1, 0, 0), speedAngle * axisValue * UnityEngine.Time.deltaTime);
                        }
                   
                    break;
                case axisOfRotation.axis_y:

                    // Same bound test as the x case, but against the y Euler component; only y is
                    // overwritten when snapping.
                    minAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.y, minAngle);
                    maxAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.y, maxAngle);

                        if (axisValue > 0 && isLimited && maxAngleVal < limitCondition && maxAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(part.localRotation.eulerAngles.x, maxAngle, part.localRotation.eulerAngles.z);
                        }
                        else if (axisValue < 0 && isLimited && minAngleVal < limitCondition && minAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(part.localRotation.eulerAngles.x, minAngle, part.localRotation.eulerAngles.z);
                        }
                        else
                        {
                            part.Rotate(new UnityEngine.Vector3(0, 1, 0), speedAngle * axisValue * UnityEngine.Time.deltaTime);
                        }                  
                    break;
                case axisOfRotation.axis_z:

                    
                    // Same bound test against the z Euler component; x and y are copied back
                    // unchanged when snapping.
                    minAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.z, minAngle);
                    maxAngleVal = UnityEngine.Mathf.DeltaAngle(part.localRotation.eulerAngles.z, maxAngle);

                        if (axisValue > 0 && isLimited && maxAngleVal < limitCondition && maxAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(part.localRotation.eulerAngles.x, part.localRotation.eulerAngles.y, maxAngle);
                        }
                        else if (axisValue < 0 && isLimited && minAngleVal < limitCondition && minAngleVal > -limitCondition)
                        {
                            part.localEulerAngles = new UnityEngine.Vector3(part.localRotation.eulerAngles.x, part.localRotation.eulerAngles.y, minAngle);
                        }
                        else
                        {
                            part.Rotate(new UnityEngine.Vector3(0, 0, 1), speedAngle * axisValue * UnityEngine.Time.deltaTime);
                        }
                   
                    break; 
            }
        }
    }
}
