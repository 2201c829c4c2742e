/*
 * Plays story levels 4, 5, 6 and 1 through the harness to check the tow truck's coupling, the
 * crane levers, the harvester's moving parts, the bodies that steady jolted rigidbodies, and how
 * forest trees are set up. Level drives the menu to a given story level after raising the highest
 * unlocked level so its button can be clicked. AttachText and Attachable read the Attach button's
 * label and whether it can be pressed. Jolt fakes a sudden velocity change by setting both the
 * rigidbody and the old and current velocities its steadying body recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class TowHarvesterTests
{
    /// <summary>
    /// HighestLevel is raised first so the level's button is clickable. The optional handler is
    /// added to sceneLoaded before the clicks, so it runs on objects of the new scene before the
    /// assertions.
    /// </summary>
    static GameManager Level(int level, UnityEngine.Events.UnityAction<Scene, LoadSceneMode> loaded = null)
    {
        Harness.Start();
        PlayerData.HighestLevel = level;
        SceneManager.sceneLoaded += loaded;
        Harness.Do("click Story", "click " + level, "wait 2");
        Assert.Equal(level, PlayerData.missionLevel);
        return GameManager.instance;
    }

    static string AttachText() => Find("AttachText").GetComponent<Text>().text;

    static bool Attachable() => Find("Attach").GetComponent<Button>().interactable;

    [Fact]
    public void AttachCouplesTheCarInBothTipsAndTheTowButtonLetsItGo()
    {
        var gm = Level(4);
        var tow = gm.playerTransform.GetComponent<TowController>();
        var pickup = Find("pickup_Eva").GetComponent<CarEvacuation>();
        int decoupled = 0;
        // Counts CarDecoupled events so the test can check the tow button raises exactly one.
        tow.CarDecoupled += () => decoupled++;
        // Dismisses the tow tutorial, then puts pickup_Eva inside both tow tips, which is what
        // makes Attach available.
        Harness.Do("click TowTutorialOk", "enter TowTipLeft pickup_Eva", "enter TowTipRight pickup_Eva");
        Assert.True(Attachable());
        Assert.Equal("ATTACH", AttachText());

        Harness.Do("click Attach", "wait 0.1");
        // Coupling adds a ConfigurableJoint to carHand tied to the car's Rigidbody. For the pickup
        // the anchor is (0, 2.3, 7), with angular limits of 60 on Z and 5 on Y.
        var joint = tow.carHand.GetComponent<ConfigurableJoint>();
        Assert.Same(pickup.GetComponent<Rigidbody>(), joint.connectedBody);
        Assert.Equal(new Vector3(0, 2.3f, 7), joint.connectedAnchor);
        Assert.Equal(60f, joint.angularZLimit.limit);
        Assert.Equal(5f, joint.angularYLimit.limit);
        Assert.Equal(EvacuationState.Coupled, pickup.state);
        Assert.False(pickup.block);
        Assert.Equal("DETACH", AttachText());
        // Coupling also moves the task target to TowDestination and makes it the current task's
        // start. It puts the left crook on the car's hook.
        var destination = Find("TowDestination").transform;
        Assert.Equal(destination.position, gm.taskController.transform.position);
        Assert.Same(destination, gm.taskController.currentTask.StartPosition);
        Assert.Equal(pickup.hookPos.position, Find("CrookLeft").transform.position);

        // The tow button removes the joint, marks the car Decoupled and blocked, raises
        // CarDecoupled once and resets the label.
        Harness.Do("click TowButton", "wait 0.1");
        Assert.Null(tow.carHand.GetComponent<ConfigurableJoint>());
        Assert.Equal(EvacuationState.Decoupled, pickup.state);
        Assert.True(pickup.block);
        Assert.Equal(1, decoupled);
        Assert.Equal("ATTACH", AttachText());
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void OnlyOneCarInBothTipsCouplesAndNotWithinThreeSecondsOfLettingGo()
    {
        Level(4);
        var pickup = Find("pickup_Eva").GetComponent<CarEvacuation>();
        var body = pickup.GetComponent<Rigidbody>();
        // One tip alone, or the two tips holding different cars, leaves Attach disabled. Each
        // refused click prints "Attach is not interactable", so two appear.
        Harness.Do("click TowTutorialOk", "enter TowTipLeft pickup_Eva", "click Attach");
        Assert.False(Attachable());
        Harness.Do("enter TowTipRight KRAZ_Eva", "click Attach");
        Assert.False(Attachable());
        Assert.Equal(2, Harness.Output.ToString().Split("Attach is not interactable").Length - 1);

        Harness.Do("enter TowTipRight pickup_Eva", "click Attach");
        // A velocity set on the coupled car lasts only briefly before being zeroed: it survives
        // 0.06 s but not 0.12 s after attaching. A second push survives 0.2 s but not a further
        // 0.1 s.
        body.velocity = new Vector3(0, 0, 0.3f);
        Harness.Do("wait 0.06");
        Assert.Equal(0.3f, body.velocity.z);
        Harness.Do("wait 0.06");
        Assert.Equal(Vector3.zero, body.velocity);
        body.velocity = new Vector3(0, 0, 0.3f);
        Harness.Do("wait 0.2");
        Assert.Equal(0.3f, body.velocity.z);
        Harness.Do("wait 0.1");
        Assert.Equal(Vector3.zero, body.velocity);

        // Attach pressed right after letting go does nothing even after the 3.2 s wait. Pressed
        // again after that wait, it couples.
        Harness.Do("click TowButton", "click Attach", "wait 3.2");
        Assert.Equal(EvacuationState.Decoupled, pickup.state);
        Harness.Do("click Attach");
        Assert.Equal(EvacuationState.Coupled, pickup.state);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void EachBotKindGetsItsAnchorAndYzReplaseSwapsTheLimits()
    {
        var tow = Level(4).playerTransform.GetComponent<TowController>();
        // With yzReplase set, the Y and Z limits swap to 60 on Y and 5 on Z. KRAZ gets anchor (0,
        // 2.4, 7) and low X -60.
        tow.yzReplase = true;
        Harness.Do("click TowTutorialOk", "enter TowTipLeft KRAZ_Eva", "enter TowTipRight KRAZ_Eva", "click Attach");
        var joint = tow.carHand.GetComponent<ConfigurableJoint>();
        Assert.Equal(new Vector3(0, 2.4f, 7), joint.connectedAnchor);
        Assert.Equal(60f, joint.angularYLimit.limit);
        Assert.Equal(5f, joint.angularZLimit.limit);
        Assert.Equal(-60f, joint.lowAngularXLimit.limit);

        // After the 3.2 s release wait, URAL couples with its own anchor (0, 3.8, 12) and low X
        // -50.
        Harness.Do("click TowButton", "wait 3.2", "enter TowTipLeft URAL_Eva", "enter TowTipRight URAL_Eva", "click Attach");
        joint = tow.carHand.GetComponent<ConfigurableJoint>();
        Assert.Equal("URAL_Eva", joint.connectedBody.name);
        Assert.Equal(new Vector3(0, 3.8f, 12), joint.connectedAnchor);
        Assert.Equal(-50f, joint.lowAngularXLimit.limit);
        Assert.Equal(60f, joint.angularYLimit.limit);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CraneLeversTiltSlideAndStretchWithTheHydraulicSound()
    {
        var gm = Level(4, (s, m) => Object.FindObjectOfType<Manipulator>().revers3 = true);
        var crane = gm.playerTransform.GetComponent<Manipulator>();
        var sound = AudioManager.instance.source;
        var joint = crane.leftRope.GetComponent<ConfigurableJoint>();
        // Holding the rope lever at 1 for 3 s stretches the rope unit to a y scale of about 3.
        // Both rope joints' anchor y follows -(scale - 1) / 8, so a scale of 3 gives -0.25. The
        // hydraulic clip plays while it moves.
        Harness.Do("click TowTutorialOk", "click CraneMode", "press RopeScrollbar 1", "wait 3");
        Assert.InRange(crane.ropeUnit.localScale.y, 3f, 3.03f);
        Assert.Equal(-(crane.ropeUnit.localScale.y - 1) / 8, joint.connectedAnchor.y, 4);
        Assert.Equal(joint.connectedAnchor, crane.rightRope.GetComponent<ConfigurableJoint>().connectedAnchor);
        Assert.Equal(Find("RopeLeftEnd").transform.position, crane.leftCrook.position);
        Assert.True(sound.isPlaying);
        Assert.Equal("hydraulic", sound.clip.name);
        Harness.Do("release RopeScrollbar");
        // Releasing a lever springs its scrollbar back to 0.5.
        Assert.Equal(0.5f, crane.ropeScrollbar.value);
        Harness.Do("press RopeScrollbar 0", "wait 3");
        Assert.InRange(crane.ropeUnit.localScale.y, 0.97f, 1f);
        Assert.Equal(-(crane.ropeUnit.localScale.y - 1) / 8, joint.connectedAnchor.y, 4);
        Harness.Do("release RopeScrollbar");

        // The hand slides along local z between crane2lim1 and crane2lim2 and stops at each limit.
        // The hydraulic sound is off once it rests there.
        Harness.Do("press HandScrollbar 0", "wait 2");
        Assert.InRange(crane.handUnit.localPosition.z, crane.crane2lim1, crane.crane2lim1 + 0.03f);
        Assert.False(sound.isPlaying);
        Harness.Do("press HandScrollbar 1", "wait 2");
        Assert.InRange(crane.handUnit.localPosition.z, crane.crane2lim2 - 0.03f, crane.crane2lim2);
        Harness.Do("release HandScrollbar");

        Harness.Do("press CraneScrollbar 0");
        // One frame of the crane lever at 0 tilts the crane by -0.12 degrees, read back as 359.88.
        // After 20 s it rests at -crane1lim1.
        Assert.Equal(360 - 0.12f, crane.craneUnit.localEulerAngles.x, 3);
        Assert.True(sound.isPlaying);
        Harness.Do("wait 20");
        Assert.InRange(crane.craneUnit.localEulerAngles.x, 360 - crane.crane1lim1, 360 - crane.crane1lim1 + 0.1f);
        Harness.Do("release CraneScrollbar");
        Assert.False(crane.craneScollbar.pressed);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void HarvesterPartsTurnPistonsAndRopesFollowAndLeftStickDropsTheLog()
    {
        var gm = Level(5);
        var skidder = gm.playerTransform.GetComponent<Skidder_Tigercat>();
        Transform turn = skidder.parts[0].part, boom = skidder.parts[1].part;
        var log = Find("ForestLog1").transform;
        Assert.NotNull(Find("Tree1").transform.Find("GreenTreeZone(Clone)"));
        Harness.Do("click HarvestMode", "axis LeftJVert 1", "wait 0.5");
        // Full stick turns the boom 30 degrees per second: 26 steps of 0.02 s give 15.6 degrees.
        // The boom stops at 45 degrees.
        Assert.Equal(26 * 0.02f * 30, boom.localEulerAngles.x, 2);
        Harness.Do("wait 2");
        Assert.Equal(45f, boom.localEulerAngles.x, 3);

        // Entering the Havest trigger parents the log to HoldPoint. Moving LeftJHor releases it
        // again.
        Harness.Do("axis LeftJVert 0", "enter Havest ForestLog1");
        Assert.Equal("HoldPoint", log.parent.name);
        Harness.Do("axis LeftJHor -0.5", "wait 0.48");
        Assert.Null(log.parent);
        // Stick -0.5 turns the base at 15 degrees per second: 25 steps × 0.02 s × 15 gives -7.5,
        // read back as 352.5.
        Assert.Equal(360 - 25 * 0.02f * 15, turn.localEulerAngles.y, 2);
        var piston = skidder.pistons[0];
        // Each piston sits midway between its two ends, is scaled in x to their x distance, and
        // faces pos2.
        Assert.Equal((piston.pos1.position + piston.pos2.position) / 2, piston.part.position);
        Assert.Equal(Mathf.Abs(piston.pos1.position.x - piston.pos2.position.x), piston.part.localScale.x, 4);
        Assert.Equal(1f, Vector3.Dot(piston.part.forward, (piston.pos2.position - piston.part.position).normalized), 4);
        var line = Find("PistonLine").GetComponent<LineRenderer>();
        // The piston line and the rope line end at the moving points they follow.
        Assert.Equal(piston.pos2.position, line.GetPosition(1));
        var rope = Find("RopeL").GetComponent<LineRenderer>();
        Assert.Equal(Find("HoldPoint").transform.position, rope.GetPosition(1));
        var head = skidder.oneDirectionParts[0];
        // One-direction parts turn only horizontally: they stay level with their target and their
        // forward vector has no y.
        Assert.Equal(head.part.position.y, head.objectToLook.position.y, 4);
        Assert.Equal(0f, head.part.forward.y, 4);
        Assert.Null(EngineHost.lastException);
    }

    /// <summary>
    /// The steadying body can be either KostilBody or kostilBody, which share these field names, so
    /// it is reached through dynamic. Setting both recorded velocities makes the next physics step
    /// see a change from before to now.
    /// </summary>
    static void Jolt(Component c, Vector3 before, Vector3 now)
    {
        var rb = c.GetComponent<Rigidbody>();
        rb.velocity = now;
        dynamic body = (object)c.GetComponent<KostilBody>() ?? c.GetComponent<kostilBody>();
        body.oldVelosVector3 = before;
        body.curentVelosVector3 = now;
    }

    [Fact]
    public void SteadyingBodiesDampJumpsCapYawHoldBotsAndFreezeStillTrailers()
    {
        var gm = Level(6);
        var trailer = Find("EvacuatedUAZ").GetComponent<Rigidbody>();
        var bot = Find("pickup_Eva").GetComponent<Rigidbody>();
        var log = Find("ForestLog1").GetComponent<Rigidbody>();
        trailer.angularVelocity = new Vector3(0, 0.05f, 0);
        // After one step, the trailer jolted from 10 to 10.7 ends at 9 and the log jolted from 10
        // to 12 ends at 8.1. The bot's (300, -300, 300) becomes (1, -1, 1) and its yaw rate of 2
        // is capped to 0.1.
        Jolt(trailer, new Vector3(0, 0, 10), new Vector3(0, 0, 10.7f));
        Jolt(log, new Vector3(0, 0, 10), new Vector3(0, 0, 12));
        Jolt(bot, new Vector3(300, -300, 300), new Vector3(300, -300, 300));
        bot.angularVelocity = new Vector3(0, 2, 0);
        Harness.Do("wait 0.06");
        Assert.Equal(9f, trailer.velocity.z, 4);
        Assert.Equal(8.1f, log.velocity.z, 4);
        Assert.Equal(new Vector3(1, -1, 1), bot.velocity);
        Assert.Equal(0.1f, bot.angularVelocity.y);
        // A slowly yawing trailer is frozen with its spin cleared while the player stands still.
        // Once the player moves, it is unfrozen.
        Assert.True(trailer.freezeRotation);
        Assert.Equal(Vector3.zero, trailer.angularVelocity);
        gm.playerTransform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 5);
        Harness.Do("wait 0.06");
        Assert.False(trailer.freezeRotation);
        Assert.Equal(9f, trailer.velocity.z, 4);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void ForestTreesGetWrappedWithALogAndOnlyAHarvestTaskHighlightsThem()
    {
        // Level 1 wraps Pine1 in a new "Tree 1" parent under "Trees", placed at the pine, adds a
        // TreeLog clone and disables the pine's collider.
        Level(1);
        var pine = Find("Pine1").transform;
        var tree = pine.parent;
        Assert.Equal("Tree 1", tree.name);
        Assert.Equal("Trees", tree.parent.name);
        Assert.Equal(pine.position, tree.position);
        Assert.NotNull(tree.Find("TreeLog(Clone)"));
        Assert.False(pine.GetComponent<Collider>().enabled);
        // Tree1 gets no highlight in this level, while level 5 gave it a GreenTreeZone clone, so
        // only a harvest mission highlights trees.
        Assert.Equal(0, Find("Tree1").transform.childCount);
        Assert.Null(EngineHost.lastException);
    }
}
