/*
 * Couples a car to the tow vehicle with a ConfigurableJoint and keeps the attach button in step.
 * Both tow tips must report the same carToEvacuate, and the player must press attach within a
 * second, before Update builds the joint through SetUpJoint, whose settings depend on the car's
 * name. Update tears the joint down when tow mode is off, when the connected body is gone or when
 * towCoupled is false, then starts a three-second cooldown before recoupling. Hard collisions cut
 * 30 seconds from the timer, at most once per five seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TowController : MonoBehaviour
{
    /// <summary>
    /// Anchor on the car used when its name matches none of the branches in SetUpJoint; offsetY is
    /// not added to it.
    /// </summary>
    public Vector3 standartOffset;
    /// <summary>
    /// Height added to the anchor Y in every name-matched branch of SetUpJoint; for example, 0.3
    /// turns 2.3 into 2.6 in the pickup branch.
    /// </summary>
    public float offsetY;
    [SerializeField]
    private Collider towCollider;
    [SerializeField]
    private GameObject towObject;
    public GameObject carHand;
    public Button attachCar;
    public Tow towTipRight;
    public Tow towTipLeft;
    /// <summary>
    /// Invoked with the coupled car's object name right after the joint is made; CarDecoupled
    /// relays the tow button's CarDecouple event.
    /// </summary>
    public System.Action<string> CarCoupled;
    public System.Action CarDecoupled;

    [SerializeField]
    private Timer timer;

    /// <summary>
    /// The coupled car's CarEvacuation, null while nothing is towed; Update uses it to report the
    /// Coupled and Decoupled states.
    /// </summary>
    public CarEvacuation car;
    /// <summary>
    /// The coupling joint lives on carHand; Update treats its existence as the coupled state and
    /// destroys it to decouple.
    /// </summary>
    private ConfigurableJoint joint1;
    private ConfigurableJoint joint2;
    private RCCCarControllerV2 rcc;

    private RCCUIDashboardButton towButton;

    /// <summary>
    /// Seconds since the last collision penalty and since the last decouple; they gate penalties at
    /// 5 s and recoupling at 3 s.
    /// </summary>
    private float damageTimer;
    private float cullDownTimer;

    /// <summary>
    /// Connected anchor, before offsetY, for the first name branch in SetUpJoint.
    /// </summary>
    private readonly Vector3 KAMAZOFFSET = new Vector3(0, 2.32f, 7);
    private readonly Vector3 KAMAZOFFSET3 = new Vector3(0, 2.5f, 6.8f);

    private Text attachCarText;
    private const string ATTACH = "ATTACH";
    private const string DETACH = "DETACH";

    /// <summary>
    /// Set by ClickedAttach and cleared after one second or when a coupling uses it, so a press
    /// counts only while the car is aligned or becomes aligned within that second.
    /// </summary>
    private bool canAttach;

    /// <summary>
    /// In every name branch of SetUpJoint except the one matching "123", true swaps the Y and Z
    /// angular limits; where both are 30 it changes nothing.
    /// </summary>
    public bool yzReplase;

    void Start()
    {
        // Starting at the thresholds means both checks pass once the first frame's deltaTime is
        // added.
        damageTimer = 5f;
        cullDownTimer = 3f;
        attachCarText = attachCar.GetComponentInChildren<Text>();
        towButton = towObject.GetComponent<RCCUIDashboardButton>();
        // Relays the dashboard button's decouple event to CarDecoupled, doing nothing when no
        // listener is attached.
        towButton.CarDecouple += () =>
        {
            CarDecoupled?.Invoke();
        };
        // rcc holds towOn and towCoupled, the flags Update reads and writes to track tow mode and
        // coupling.
        rcc = gameObject.GetComponent<RCCCarControllerV2>();
    }

    public void ClickedAttach()
    {
        // Each press reopens a one-second window; cancelling first keeps an earlier pending Invoke
        // from closing the new window early.
        canAttach = true;
        CancelInvoke(nameof(CantBeAttached));
        Invoke(nameof(CantBeAttached), 1);
    }

    void CantBeAttached()
    {
        canAttach = false;
    }

    void Update()
    {
        damageTimer += Time.deltaTime;
        cullDownTimer += Time.deltaTime;

        // && binds tighter than ||, so this decouples when tow mode is off and a joint exists,
        // when the joint's body is gone, or when tow mode is on, towCoupled is false and a joint
        // remains.
        if (!rcc.towOn && joint1 || joint1 && joint1.connectedBody == null || (rcc.towOn && !rcc.towCoupled && joint1))
        {
            if(car != null)
            {
                car.ChangeState(EvacuationState.Decoupled);
            }
            car = null;
            if (joint1 != null)
            {
                Destroy(joint1);
            }
            // Restarts the 3-second cooldown before the next coupling; returning skips the button
            // update for this frame.
            cullDownTimer = 0f;
            rcc.towCoupled = false;
            return;
        }

        if (towTipLeft.carToEvacuate && towTipRight.carToEvacuate)
        {
            // A joint that lost its body was already handled by the teardown check above, so this
            // passes only when no joint exists.
            if (joint1 == null || joint1.connectedBody == null)
            {
                // Both tips touching the same car is the alignment rule; different cars leave the
                // button in the state set further down.
                if(towTipLeft.carToEvacuate == towTipRight.carToEvacuate)
                {
                    towCollider.enabled = true;
                    // The button stays interactable while aligned so the player can press attach.
                    attachCar.interactable = true;
                    attachCarText.text = ATTACH;

                    // Needs more than 3 s since the last decouple and a press within the last
                    // second; a press 1.5 s after decoupling expires at 2.5 s, before the cooldown
                    // ends, and is lost.
                    if (cullDownTimer > 3 && canAttach)
                    {
                        canAttach = false;

                        // This must stay true while the joint exists, or the teardown check
                        // removes the joint on the next frame.
                        rcc.towCoupled = true;

                        if (joint1 == null)
                        {
                            joint1 = carHand.AddComponent<ConfigurableJoint>();
                        }

                        SetUpJoint(joint1);

                        car = towTipLeft.carToEvacuate.GetComponent<CarEvacuation>();
                        car.ChangeState(EvacuationState.Coupled);

                        CarCoupled(towTipLeft.carToEvacuate.name);
                    }
                    // Returning keeps the ATTACH state just set instead of the fallback below,
                    // which would disable the button while uncoupled.
                    return;
                }
            }
        }
        // Coupled: the tow collider is off and the button offers DETACH. Uncoupled and unaligned:
        // the collider is on and the button is disabled.
        if (rcc.towCoupled)
        {
            towCollider.enabled = false;
            attachCar.interactable = true;
            attachCarText.text = DETACH;
        }
        else
        {
            towCollider.enabled = true;
            attachCar.interactable = false;
            attachCarText.text = ATTACH;
        }
    }

    /// <summary>
    /// Linear motion starts locked and rotation free, with standartOffset as the anchor; a name
    /// match below then overrides these for that vehicle kind. Matching is by substring and the
    /// first match wins.
    /// </summary>
    private void SetUpJoint(ConfigurableJoint joint)
    {
        // The left tip's car is used; the caller has already checked that both tips hold the same
        // one.
        Rigidbody carRb = towTipLeft.carToEvacuate.GetComponent<Rigidbody>();

        joint.xMotion = ConfigurableJointMotion.Locked;
        joint.yMotion = ConfigurableJointMotion.Locked;
        joint.zMotion = ConfigurableJointMotion.Locked;

        joint.angularXMotion = ConfigurableJointMotion.Free;
        joint.angularYMotion = ConfigurableJointMotion.Free;
        joint.angularZMotion = ConfigurableJointMotion.Free;

        joint.axis = Vector3.right;
        joint.autoConfigureConnectedAnchor = false;
        // With autoConfigureConnectedAnchor off, connectedAnchor is a fixed point in the car's
        // local space that the joint holds to its own anchor.
        joint.connectedAnchor = standartOffset;
        joint.secondaryAxis = Vector3.up;
        // Vertical travel allowed to the branches below that set yMotion to Limited.
        joint.linearLimit = new SoftJointLimit { limit = 0.5f };

        // Branches are tried in order. Each one lets vertical motion move within the 0.5 linear
        // limit, pulled back by a spring of 50 with damper 5, and limits all three rotations.
        if (carRb.name.Contains("FuelTruckKamaz_Eva") || carRb.name.Contains("FuelTruckKamaz"))
        {
            joint.connectedAnchor = KAMAZOFFSET + new Vector3(0, offsetY, 0);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            // An uncapped maximumForce lets the spring pull with whatever force it needs.
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            // Rotation about the joint's X axis (Vector3.right) is held within ±60 degrees here;
            // some later branches use ±50.
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            // yzReplase chooses which of Y and Z gets the wide 50-degree limit and which gets the
            // narrow 5-degree one.
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 50f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 50f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("123"))
        {
            // This branch also moves the joint's own anchor 1.99 down on carHand, which no other
            // branch does, and sets no angular Y limit.
            joint.connectedAnchor = new Vector3(0, 3.8f, 12) + new Vector3(0, offsetY, 0);
            joint.anchor = new Vector3(0, -1.99f, 0);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };

            joint.angularZLimit = new SoftJointLimit { limit = 5f };
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("pickup_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 2.3f + offsetY, 7);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 60f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 60f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("TRUCK1"))
        {
            // Y and Z both get 30 degrees, so yzReplase has no effect here.
            joint.connectedAnchor = new Vector3(0, 2.5369f + offsetY, 7);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 30f };
                joint.angularYLimit = new SoftJointLimit { limit = 30f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 30f };
                joint.angularZLimit = new SoftJointLimit { limit = 30f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("Logset 6HP GT"))
        {
            joint.connectedAnchor = new Vector3(0, 2.5369f + offsetY, 7);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 15f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 15f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("KRAZ_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 2.4f + offsetY, 7);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 60f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 60f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("LESOVOZ-tag_Eva"))
        {
            // The plain patterns do not match names containing _FULL_, because the text in between
            // differs, so each FULL variant reaches its own branch; those allow 100 degrees on the
            // wide axis against 60 here.
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -60f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 60f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 60f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 60f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("LESOVOZ-tag_FULL_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);

            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -50f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 50f };
            if (!yzReplase)
            {
                // A zero Y limit leaves no yaw range even though the motion is Limited rather than
                // Locked.
                joint.angularZLimit = new SoftJointLimit { limit = 100f };
                joint.angularYLimit = new SoftJointLimit { limit = 0f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 100f };
                joint.angularZLimit = new SoftJointLimit { limit = 0f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("Kirovets_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);
            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -50f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 50f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 60f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 60f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("Kirovets_FULL_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);
            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -50f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 50f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 100f };
                joint.angularYLimit = new SoftJointLimit { limit = 0f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 100f };
                joint.angularZLimit = new SoftJointLimit { limit = 0f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("URAL_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);
            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -50f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 50f };

            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 60f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 60f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }
        else if (carRb.name.Contains("URAL_FULL_Eva"))
        {
            joint.connectedAnchor = new Vector3(0, 3.8f + offsetY, 12);
            joint.yMotion = ConfigurableJointMotion.Limited;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Limited;

            joint.angularYMotion = ConfigurableJointMotion.Limited;
            JointDrive yDr = new JointDrive
            {
                positionSpring = 50,
                positionDamper = 5,
                maximumForce = float.MaxValue
            };
            joint.yDrive = yDr;
            joint.lowAngularXLimit = new SoftJointLimit { limit = -50f };
            joint.highAngularXLimit = new SoftJointLimit { limit = 50f };
            if (!yzReplase)
            {
                joint.angularZLimit = new SoftJointLimit { limit = 100f };
                joint.angularYLimit = new SoftJointLimit { limit = 5f };
            }
            else
            {
                joint.angularYLimit = new SoftJointLimit { limit = 100f };
                joint.angularZLimit = new SoftJointLimit { limit = 5f };
            }
            joint.enablePreprocessing = false;
        }

        joint.connectedBody = carRb;
        // The car's Rigidbody must be non-kinematic for the joint's forces to move it.
        joint.connectedBody.isKinematic = false;

        StartCoroutine("CarsDontFly");
    }

    /// <summary>
    /// Zeroes the coupled car's velocity 0.1 s and again 0.4 s after coupling, checking car each
    /// time because Update may have decoupled it in between.
    /// </summary>
    IEnumerator CarsDontFly()
    {
        yield return new WaitForSeconds(0.1f);
        if (car)
        {
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        yield return new WaitForSeconds(0.3f);
        if (car)
        {
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only hits with a relative speed of 7 or more count; slower bumps and collisions without
        // contacts are ignored.
        if (collision.contacts.Length < 1 || collision.relativeVelocity.magnitude < 7)
        {
            return;
        }
        // At most one penalty per 5 s: hits at 0 s and 3 s cost 30 s once, and a hit at 6 s costs
        // again.
        if (damageTimer > 5)
        {
            damageTimer = 0f;
            // damageTimer resets even when the timer isn't running, so such a hit still starts the
            // 5-second gap.
            if (timer.timerActive)
            {
                // Clamps at zero: 45 s left becomes 15, and 20 s left becomes 0.
                if (timer.residualTime > 30)
                {
                    timer.residualTime -= 30;
                }
                else
                {
                    timer.residualTime = 0;
                }
                GameManager.instance.Popup("-30 sec");
            }
        }
    }
}
