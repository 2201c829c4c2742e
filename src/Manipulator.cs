/*
 * Drives a tow crane from on-screen scrollbars each physics step: the crane arm tilts around local
 * X, the hand slides along local Z, and the rope scales along Y while its two joint anchors shift
 * to follow the mesh. A scrollbar value below 0.5 moves one way, above 0.5 the other, and exactly
 * 0.5 means no motion. The hooks follow the rope ends, or the towed car's hook while the
 * TowController holds one. The playSound flag is cleared each FixedUpdate, set by motion, and
 * decides whether the hydraulic sound plays or stops.
 */
using UnityEngine;

public class Manipulator : MonoBehaviour
{
    public float sensitivity;
    public float handSensitivity;

    #region UI Elements
    [Header("UI Units")]
    public ManipulatorScrollbar craneScollbar;
    public ManipulatorScrollbar handScrollbar;
    public ManipulatorScrollbar ropeScrollbar;
    public ManipulatorScrollbar craneRotScollbar;

    /// <summary>
    /// Copied in Start into the revers flags of the crane, hand, rope and crane-rotation
    /// scrollbars, in that order.
    /// </summary>
    public bool revers1, revers2, revers3, revers4;
    #endregion

    #region Transforms
    [Header("Transforms")]
    public Transform craneUnit;
    public Transform handUnit;
    public Transform craneRotUnit;
    public Transform ropeUnit;
    public Transform leftCrook;
    public Transform rightCrook;
    public Transform leftRope;
    public Transform rightRope;
    #endregion

    #region Private Data
    /// <summary>
    /// craneDefaultVal is the crane's starting X angle, the base that crane1lim1 and crane1lim2 are
    /// subtracted from in FixedUpdate.
    /// </summary>
    private float unit3rotY, unit3rotX, craneDefaultVal, handDefalutVal, craneRotDefaitVal, unit2def, unit4tdef, unit4bdef;
    private float rotTransformY;
    private Joint leftRopeConfigurableJoint;
    private Joint rightRopeConfigurableJoint;
    private MeshRenderer leftRopeMeshRenderer;
    /// <summary>
    /// Last measured world height of the left rope mesh; StretchRope compares the new height to it
    /// to move the anchors, then refreshes it.
    /// </summary>
    private float meshSize;
    private RCCCarControllerV2 rcc;
    private TowController towController;
    private bool carCoupled;
    private bool playSound;
    #endregion

    /// <summary>
    /// crane2lim1 and crane2lim2 bound the hand's local Z in MoveAlongAxis; crane1lim1 and
    /// crane1lim2 are offsets from the crane's starting angle.
    /// </summary>
    public float crane2lim1;
    public float crane2lim2;
    public float crane1lim1;
    public float crane1lim2;

    #region Get
    /// <summary>
    /// Maps angle, min and max into -180..180 before clamping, so 350 with limits -20..20 becomes
    /// -10 and passes unchanged instead of being clamped to 20.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        angle = NormalizeAngle(angle);

        if (angle > 180) angle -= 360;
        else if (angle < -180) angle += 360;

        min = NormalizeAngle(min);

        if (min > 180) min -= 360;
        else if (min < -180) min += 360;

        max = NormalizeAngle(max);

        if (max > 180) max -= 360;
        else if (max < -180) max += 360;

        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Brings angle into 0..360 by whole turns; -30 becomes 330 and 360 itself stays 360.
    /// </summary>
    protected float NormalizeAngle(float angle)
    {
        while (angle > 360)
            angle -= 360;
        while (angle < 0)
            angle += 360;
        return angle;
    }
    #endregion

    #region Builtin ReactToInput
    private void Start()
    {
        towController = GetComponent<TowController>();
        // Coupling state follows the TowController events; the argument passed on coupling is
        // ignored.
        towController.CarCoupled += (s) => { carCoupled = true; };
        towController.CarDecoupled += () => { carCoupled = false; };

        leftRopeMeshRenderer = leftRope.GetComponent<MeshRenderer>();
        meshSize = leftRopeMeshRenderer.bounds.size.y;
        leftRopeConfigurableJoint = leftRope.GetComponent<Joint>();
        rightRopeConfigurableJoint = rightRope.GetComponent<Joint>();
       
        if (craneRotUnit != null)
            craneRotDefaitVal = craneRotUnit.localEulerAngles.y;

        craneDefaultVal = craneUnit.localEulerAngles.x;
        handDefalutVal = handUnit.transform.localPosition.z;
        // The player's car controller; its towOn flag decides whether FixedUpdate may end before
        // the sound code.
        rcc = GameManager.instance.playerTransform.gameObject.GetComponent<RCCCarControllerV2>();

        craneScollbar.revers = revers1;
        handScrollbar.revers = revers2;
        ropeScrollbar.revers = revers3;
        craneRotScollbar.revers = revers4;

        if (craneRotUnit != null)
            rotTransformY = craneRotUnit.transform.localEulerAngles.y;
    }
    private void FixedUpdate()
    {
        // Cleared each step so the sound keeps running only on steps where some branch sets it
        // again.
        playSound = false;
        if (craneScollbar.pressed)
        {
            // Targets are the starting X angle minus each limit; a start of 10 with limits 30 and
            // -20 gives targets -20 and 30.
            RotateTransform(craneDefaultVal - crane1lim1, craneDefaultVal - crane1lim2, craneUnit, craneScollbar, false);
            // Exactly 0.5 makes StretchRope skip both branches, so arm and hand moves leave the
            // rope length unchanged.
            StretchRope(.5f);
        }
        if (handScrollbar.pressed)
        {
            MoveAlongAxis(0, 1.3f, handUnit, handScrollbar);
            StretchRope(.5f);
        }
        if (ropeScrollbar.pressed)
        {
            // The rope takes the scrollbar value directly and flags sound even when StretchRope is
            // held at a limit.
            StretchRope(ropeScrollbar.value);
            playSound = true;
        }

        // With no car attached each hook snaps to the first child of its rope; otherwise both
        // hooks go to the car's single hook position.
        if (towController.car == null)
        {
            leftCrook.position = leftRope.transform.GetChild(0).transform.position;
            rightCrook.position = rightRope.transform.GetChild(0).transform.position;
        }
        else
        {
            leftCrook.position = towController.car.hookPos.position;
            rightCrook.position = towController.car.hookPos.position;
        }
        // With towOn set and none of the three main scrollbars pressed, the step ends before the
        // sound code unless rotCrane is set and the rotation scrollbar is pressed, so the previous
        // step's sound state is left running.
        if (!craneScollbar.pressed && !handScrollbar.pressed && !ropeScrollbar.pressed && rcc.towOn)
        {
            if (rotCrane)
            {
                if (!craneRotScollbar.pressed)
                    return;
            }
            else
                return;
        }
                 
        // Plays the hydraulic sound only while the tow GUI is active; otherwise stops the clip,
        // finding the AudioManager by type when the static instance is null.
        if (playSound && GameManager.instance.towGUI.activeSelf)
        {
            AudioManager.instance.PlaySound("hydraulic");
        }
        else
        {
            if (AudioManager.instance != null)
            {
                AudioManager.instance.StopSoundClip();
            }
            else
            {
                FindObjectOfType<AudioManager>().StopSoundClip();
            }
        }
    }

    #endregion

    #region My Functions
    private void StretchRope(float input)
    {
        // Stops at the ends by forcing neutral: lengthening (input below 0.5) is refused once Y
        // scale exceeds ropeLimit, shortening once it drops below 1.
        if (ropeUnit.transform.localScale.y > ropeLimit && input < 0.5f || ropeUnit.transform.localScale.y < 1 && input > 0.5f)
        {
            input = 0.5f;
        }

        if (input < 0.5f)
        {
            // Scale grows by sensitivity per second, then each anchor's Y moves by one eighth of
            // the height change since the last call; a height going from 2.0 to 2.4 shifts the
            // anchors by (2.0 - 2.4) / 8 = -0.05.
            ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y + sensitivity * Time.deltaTime, ropeUnit.localScale.z);
            leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x, leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, leftRopeConfigurableJoint.connectedAnchor.z);
            rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x, rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, rightRopeConfigurableJoint.connectedAnchor.z);
            meshSize = leftRopeMeshRenderer.bounds.size.y;
        }
        if (input > 0.5f)
        {
            // Mirrors the lengthening branch: scale shrinks and the anchors move up by one eighth
            // of the height lost.
            ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y - sensitivity * Time.deltaTime, ropeUnit.localScale.z);
            leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x, leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, leftRopeConfigurableJoint.connectedAnchor.z);
            rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x, rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8, rightRopeConfigurableJoint.connectedAnchor.z);
            meshSize = leftRopeMeshRenderer.bounds.size.y;
        }
    }
    /// <summary>
    /// The step is Lerp(min, max, sensitivity * deltaTime * handSensitivity); with 0 and 1.3, both
    /// sensitivities at 1 and a 0.02 s step, the hand moves 0.026 per step. The parameters hide the
    /// fields of the same names.
    /// </summary>
    private void MoveAlongAxis(float minValue, float maxValue, Transform handUnit, ManipulatorScrollbar handScrollbar)
    {
        float tempValue = 0;
        if (handScrollbar.value != 0.5f)
        {
            tempValue = Mathf.Lerp(minValue, maxValue, sensitivity * Time.deltaTime * handSensitivity);
        }

        // A move is refused only after Z has crossed crane2lim1 going forward or crane2lim2 going
        // back, so Z can pass a limit by one step.
        if (handUnit.localPosition.z > crane2lim1 && handScrollbar.value < 0.5f)
        {
            return;
        }
        if (handUnit.localPosition.z < crane2lim2 && handScrollbar.value > 0.5f)
        {
            return;
        }

        if (handScrollbar.value < 0.5f)
        {
            handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y, handUnit.localPosition.z + tempValue);
        }
        else if (handScrollbar.value > 0.5f)
        {
            handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y, handUnit.localPosition.z - tempValue);
        }
        // Sound is flagged even at exactly 0.5, when nothing moved.
        playSound = true;
    }

    /// <summary>
    /// Eases the hand's X angle toward its current value plus angle (value below 0.5) or minus
    /// angle (otherwise) at rate deltaTime * sensitivity, and applies it when the result is
    /// nonzero.
    /// </summary>
    private void RotateManipulator(float unit, int angle, float value)
    {
        float tempValue = 0;
        if (value < 0.5f)
        {
            tempValue = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x + angle, Time.deltaTime * sensitivity);
        }
        else
        {
            tempValue = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x - angle, Time.deltaTime * sensitivity);
        }
        float t = ClampAngle(unit2def, unit2def - angle, unit2def + angle);

        if (tempValue != 0)
        {
            handUnit.localRotation = Quaternion.Euler(tempValue, handUnit.localEulerAngles.y, handUnit.localEulerAngles.z);
            playSound = true;
        }
    }

    /// <summary>
    /// rotCrane lets a pressed crane-rotation scrollbar keep FixedUpdate past its early return;
    /// ropeLimit is the Y scale beyond which the rope stops lengthening.
    /// </summary>
    public bool rotCrane;
    public float crane3lim1;
    public float crane3lim2;
    public float ropeLimit = 1;
    /// <summary>
    /// Eases the unit's local X angle toward minRot or maxRot while handling Unity's 0..360 Euler
    /// readout: an angle above 360 + minRot is on the wrapped side, so targets there are shifted by
    /// 360. Two of the four cases ease at 0.4 of the full rate.
    /// </summary>
    private void RotateTransform(float minRot, float maxRot, Transform unit,  ManipulatorScrollbar scrollbar, bool invert = false)
    {
        float tempValue = 0;

        float value = scrollbar.value;

        if (invert)
        {
            value = 1 - value;
        }

        if (value < 0.5f)
        {
            if (unit.transform.localEulerAngles.x > 360 + minRot)
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + minRot, Time.deltaTime * sensitivity * 0.4f);
            }
            else
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.x, minRot, Time.deltaTime * sensitivity);
            }
        }
        else if (value > 0.5f)
        {
            if (unit.transform.localEulerAngles.x > 360 + minRot)
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.x, 360 + maxRot, Time.deltaTime * sensitivity);
            }
            else
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.x, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }


        if (tempValue != 0)
        {
            // Caps each step at 0.12 degrees either way; from 350 toward a result of 352, the step
            // becomes 350.12.
            if (tempValue - unit.localEulerAngles.x > 0.12f) { tempValue = unit.localEulerAngles.x + 0.12f; }
            if (tempValue - unit.localEulerAngles.x < -0.12f) { tempValue = unit.localEulerAngles.x -0.12f; }
            unit.localRotation = Quaternion.Euler(tempValue, unit.localEulerAngles.y, unit.localEulerAngles.z);
            playSound = true;
        }

    }

    /// <summary>
    /// Same scheme as RotateTransform, applied to the local Y angle.
    /// </summary>
    private void RotateTransformY(float minRot, float maxRot, Transform unit, ManipulatorScrollbar scrollbar, bool invert = false)
    {
        float tempValue = 0;

        float value = scrollbar.value;

        if (invert)
        {
            value = 1 - value;
        }

        if (value < 0.5f)
        {
            if (unit.transform.localEulerAngles.y > 360 + minRot)
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.y, 360 + minRot, Time.deltaTime * sensitivity * 0.4f);
            }
            else
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.y, minRot, Time.deltaTime * sensitivity);

            }
        }
        else if (value > 0.5f)
        {
            if (unit.transform.localEulerAngles.y > 360 + minRot)
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.y, 360 + maxRot, Time.deltaTime * sensitivity);
            }
            else
            {
                tempValue = Mathf.Lerp(unit.transform.localEulerAngles.y, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }


        if (tempValue != 0)
        {
            if (tempValue - unit.localEulerAngles.y > 0.12f) { tempValue = unit.localEulerAngles.y + 0.12f; }
            if (tempValue - unit.localEulerAngles.y < -0.12f) { tempValue = unit.localEulerAngles.y - 0.12f; }
            unit.localRotation = Quaternion.Euler(unit.localEulerAngles.x, tempValue, unit.localEulerAngles.z);
            playSound = true;
        }

    }

    /// <summary>
    /// Clamps a zero angle into rotTransformY plus or minus 90, both mapped to -180..180, and
    /// applies the result as the crane's Y rotation only when it is nonzero.
    /// </summary>
    private void CraneRotStik()
    {
        float tempValue = 0;
        tempValue = ClampAngle(tempValue, rotTransformY - 90, rotTransformY + 90);
        if (tempValue != 0)
        {
            craneRotUnit.transform.localRotation = Quaternion.Euler(0, tempValue, 0);
            playSound = true;
        }
    }
    #endregion

}
