/*
 * Exercises the game's editor and helper tools on a started game: mission table parsing, mission
 * point lookup and renaming, per-level object toggling, placement and terrain helpers, PlayerData
 * and GameManager utilities, the rain demo with its looping audio fade, and a simple test car.
 * Most tests first reach story level 1 through StoryLevelOne, which clicks through the menu and
 * returns the scene's TaskController. Call invokes public or private instance methods by name, so
 * tools without a public entry point can be run. Each test ends by asserting EngineHost recorded
 * no exception.
 */
using System;
using System.Linq;
using System.Reflection;
using DigitalRuby.RainMaker;
using UnityEngine;
using Xunit;

public class ToolTests
{
    /// <summary>
    /// Looks the method up by name on the runtime type and invokes it with no arguments; GetMethod
    /// returns null for a missing name, so Invoke then throws and the test fails.
    /// </summary>
    static void Call(object target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);

    static TaskController StoryLevelOne()
    {
        Harness.Start();
        Harness.Do("click Story", "click 1", "wait 2");
        return GameManager.instance.taskController;
    }

    [Fact]
    public void MissionTablesParseFromText()
    {
        var tc = StoryLevelOne();
        var mp = tc.MP;
        var row14 = tc.story[13];
        // Row 14 sits at index 13; its start and finish must be the very point objects from MP,
        // not copies.
        Assert.Equal(20, tc.story.Length);
        Assert.Same(mp[PointType.GasStation], row14.StartPosition);
        Assert.Same(mp[PointType.Outpost], row14.FinishPosition);
        Assert.Equal((520, ItemType.Evacuate, false, true), (row14.reward, row14.actionRequired, row14.night, row14.rain));

        // Career columns here are id, start, finish, reward, two flags, action, time and
        // description. Row 1 has flags 2 and -1, which both read as true; row 2 has 0 and 0, which
        // read as false. A time of 0 leaves the mission off the timer, while 90 puts it on a
        // 90-unit timer.
        tc.missions = new TextAsset("1,Lake,Port,77,2,-1,Harvest,0,Chop\n2,Mine,Farm,5,0,0,No,90,Go");
        tc.ParseCareerMissions();
        var career = tc.career;
        Assert.Equal(2, career.Length);
        Assert.Same(mp[PointType.Lake], career[0].StartPosition);
        Assert.Same(mp[PointType.Farm], career[1].FinishPosition);
        Assert.Equal((77, true, true, ItemType.Harvest, "Chop"),
            (career[0].reward, career[0].night, career[0].rain, career[0].actionRequired, career[0].description));
        Assert.Equal((false, false, ItemType.No), (career[1].night, career[1].rain, career[1].actionRequired));
        Assert.Equal((false, 0, true, 90), (career[0].isOnTimer, career[0].time, career[1].isOnTimer, career[1].time));

        // With missions cleared, re-parsing the story table must leave the same row object at
        // index 13.
        tc.missions = null;
        tc.ParseStoryMissions();
        Assert.Same(row14, tc.story[13]);

        // Each non-empty line gives a story and a career description for the next index: the blank
        // line is skipped, so "s2,c2" lands at index 1. Rows past the text, such as story[2], keep
        // the description they already had.
        tc.Description = new TextAsset("s1,c1\n\ns2,c2\n");
        Call(tc, "ParseDescription");
        Assert.Equal(("s1", "c1", "s2", "c2"), (tc.story[0].description, career[0].description, tc.story[1].description, career[1].description));
        Assert.StartsWith("Bring the barrels", tc.story[2].description);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void MissionPointsLookUpPrintRenameAndPlace()
    {
        var mp = StoryLevelOne().MP;
        Assert.Equal("(3) Sawmill", mp["3"].name);
        Assert.Same(mp["8"], mp[PointType.Lake]);
        Assert.Null(mp["99"]);
        Assert.Null(mp[(PointType)99]);
        // Point 11 is the garage returned with a range of 690. With 5000 the call must return
        // null; running it on a task with a five-second wait makes a search that never ends fail
        // the test instead of hanging it.
        Assert.Same(mp["11"], mp.GetRandomNearWith(PointType.Garage, 690));
        var none = System.Threading.Tasks.Task.Run(() => mp.GetRandomNearWith(PointType.Garage, 5000));
        Assert.True(none.Wait(5000));
        Assert.Null(none.Result);

        mp["4"].name = "(4) Factory old-gate";
        Harness.Log.Clear();
        mp.Print();
        var nl = Environment.NewLine;
        // Print writes a single log entry with one "number,name" line per point. The "(n) " prefix
        // is dropped and "Factory old-gate" comes out as "FactoryOldGate", with words capitalised
        // and spaces and hyphens removed.
        Assert.StartsWith("1,Garage" + nl + "2,Village" + nl + "3,Sawmill" + nl + "4,FactoryOldGate" + nl, Harness.Log.Single());
        // Rename gives point names that same compact form but keeps the "(n) " prefix, so "(3)
        // Sawmill" is unchanged.
        Call(mp, "Rename");
        Assert.Equal(new[] { "(3) Sawmill", "(4) FactoryOldGate" }, new[] { mp["3"].name, mp["4"].name });

        // A fresh MissionaPoints finds its points through children named "(n) ..."; SetToPoint
        // moves GO to the child whose number matches Point, here "2" at (4, 5, 6).
        var points = new GameObject("Points").AddComponent<MissionaPoints>();
        new GameObject("(1) A").transform.SetParent(points.transform);
        var two = new GameObject("(2) B").transform;
        two.SetParent(points.transform);
        two.position = new Vector3(4, 5, 6);
        points.GO = new GameObject("Mover");
        points.Point = "2";
        points.SetToPoint();
        Assert.Equal(two.position, points.GO.transform.position);
        Assert.Null(points["7"]);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void LevelObjectsShowTheCurrentLevelAndSort()
    {
        StoryLevelOne();
        var levels = GameObject.Find("StoryMissions").GetComponent<SetObjActiveOnLevel>();
        bool[] Shown() => levels.setActiveObj.Select(o => o.activeSelf).ToArray();
        // At mission level 1 only the first level object is shown.
        Assert.Equal(new[] { true, false }, Shown().Take(2));
        Assert.Single(Shown(), true);

        // In career mode Init hides every level object.
        PlayerData.GameMode = GameMode.Career;
        levels.Init();
        Assert.DoesNotContain(true, Shown());
        PlayerData.GameMode = GameMode.Story;
        // Mission level 3 shows index 2 and nothing else, so level n maps to index n - 1.
        PlayerData.missionLevel = 3;
        levels.Init();
        Assert.True(levels.setActiveObj[2].activeSelf);
        Assert.Single(Shown(), true);

        // Builds 15 children named " (1)" to " (15)" and fills setActiveObj with them in that
        // order.
        levels.InstatuateSetActiveObj();
        var t = levels.transform;
        Assert.Equal(15, t.childCount);
        Assert.Equal(Enumerable.Range(1, 15).Select(i => " (" + i + ")"), levels.setActiveObj.Select(o => o.name));
        // Moves " (10)" and then " (15)" to the front. InitSetActiveObj must rebuild the list in
        // numeric name order and also put the siblings back in that order, since both the names
        // and the child order are checked below.
        t.GetChild(9).SetAsFirstSibling();
        t.GetChild(14).SetAsFirstSibling();
        levels.setActiveObj = null;
        levels.InitSetActiveObj();
        Assert.Equal(Enumerable.Range(1, 15).Select(i => " (" + i + ")"), levels.setActiveObj.Select(o => o.name));
        Assert.Equal(levels.setActiveObj, Enumerable.Range(0, 15).Select(i => t.GetChild(i).gameObject));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void PlacementAndTerrainTools()
    {
        StoryLevelOne();
        var checkpoint = GameObject.Find("Checkpoint1");
        var installer = checkpoint.AddComponent<CheckPointInstaller>();
        // Set keeps x and z and only changes the height: at (75, 25) it lands at y 0, and under
        // the player's car in this scene it lands at y 256.
        checkpoint.transform.position = new Vector3(75, -3, 25);
        installer.Set();
        Assert.Equal(new Vector3(75, 0, 25), checkpoint.transform.position);
        var car = GameManager.instance.playerTransform.position;
        checkpoint.transform.position = car;
        installer.Set();
        Assert.Equal(new Vector3(car.x, 256, car.z), checkpoint.transform.position);

        var rock = new GameObject("Rock");
        rock.transform.position = new Vector3(5, 10, 5);
        rock.AddComponent<MeshRenderer>();
        var part = new GameObject("Part").AddComponent<MeshRenderer>();
        part.transform.SetParent(rock.transform);
        part.transform.localPosition = new Vector3(2, -3, 0);
        // Find creates a "Rock_Ymin" object at (5, 6.5, 5): the rock's x and z, with a lower y
        // taken from its renderers.
        Call(rock.AddComponent<FindMin>(), "Find");
        Assert.Equal(new Vector3(5, 6.5f, 5), GameObject.Find("Rock_Ymin").transform.position);

        var land = new GameObject("Land");
        land.transform.position = new Vector3(10, 0, 20);
        // Seven trees sit at normalised x 0, 0.1 … 0.6 and z 0.5. Tree 3 at (0.3, 0, 0.5) gives
        // (310, 0, 520) once added to the terrain's (10, 0, 20), which means 1000 units per
        // normalised unit in x and z.
        var data = new TerrainData { treeInstances = Enumerable.Range(0, 7).Select(i => new TreeInstance { position = new Vector3(i / 10f, 0, 0.5f) }).ToArray() };
        land.AddComponent<Terrain>().terrainData = data;
        land.AddComponent<TerrainCollider>().terrainData = data;
        var change = land.AddComponent<TerrainChange>();
        change.objToDestoy = new GameObject("Marker");
        change.objToDestoy.AddComponent<TreeIds>();
        // Places one TreeIds marker child per tree, with Id equal to the tree's index.
        change.SetTreeToDestroy();
        var markers = land.GetComponentsInChildren<TreeIds>();
        Assert.Equal(Enumerable.Range(0, 7), markers.Select(m => m.Id));
        Assert.Equal(new Vector3(310, 0, 520), markers[3].transform.position);
        change.DeleteTreeToDestroy();
        Assert.Empty(land.GetComponentsInChildren<TreeIds>());
        change.RemoveTree();
        // After the markers are deleted, RemoveTree takes out the trees at x 0, 0.3 and 0.6 and
        // keeps the other four.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.4f, 0.5f }, data.treeInstances.Select(t => t.position.x).OrderBy(x => x));

        var drop = new GameObject("Drop").AddComponent<DropFromPhysicks>();
        // The component supplies its own Rigidbody, and drop.rb is that same body. The first
        // Switch turns gravity off and the second turns it back on.
        Call(drop, "Switch");
        Assert.False(drop.GetComponent<Rigidbody>().useGravity);
        Call(drop, "Switch");
        Assert.True(drop.rb.useGravity);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void PlayerDataToolsFillClearAndPickCars()
    {
        Harness.Start();
        var data = PlayerData.instance;
        data.placesOfInterest = null;
        // FillPlaceData rebuilds all 16 places, and each place's name with its spaces removed must
        // equal its placeType enum name.
        Call(data, "FillPlaceData");
        Assert.Equal(16, data.placesOfInterest.Length);
        Assert.All(data.placesOfInterest, p => Assert.Equal(p.name.Replace(" ", ""), p.placeType.ToString()));

        // GetCurrentCarType returns the car flagged current. With no car flagged it falls back to
        // TRACK3.
        data.GetCarOfType(CarType.TRACK3).current = false;
        data.GetCarOfType(CarType.TRACK6).current = true;
        Assert.Equal(CarType.TRACK6, data.GetCurrentCarType());
        data.GetCarOfType(CarType.TRACK6).current = false;
        Assert.Equal(CarType.TRACK3, data.GetCurrentCarType());
        // Removing the eighth entry drops Havest, and GetCarOfType then returns null rather than
        // throwing.
        data.playerCars.RemoveAt(7);
        Assert.Null(data.GetCarOfType(CarType.Havest));

        PlayerPrefs.SetInt("GoldCurrent", 5);
        // ClearData deletes stored prefs such as GoldCurrent and restores the default eight cars
        // with TRACK3 as current.
        data.ClearData();
        Assert.False(PlayerPrefs.HasKey("GoldCurrent"));
        Assert.Equal(8, data.playerCars.Count);
        Assert.True(data.GetCarOfType(CarType.TRACK3).current);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void GameManagerToolsDeleteUnconvexAndLoadHighest()
    {
        StoryLevelOne();
        var gm = GameManager.instance;
        // Level 3 maps to Evac and level 4 to Havest; 20 is past the end of the table and throws.
        Assert.Equal((CarType.Evac, CarType.Havest), (gm.data.GetCarTypeOnLevel(3), gm.data.GetCarTypeOnLevel(4)));
        Assert.Throws<ArgumentOutOfRangeException>(() => gm.data.GetCarTypeOnLevel(20));

        PlayerPrefs.SetInt("GoldCurrent", 5);
        // DeleteAll wipes PlayerPrefs and logs "All Saves Deleted ".
        gm.DeleteAll();
        Assert.False(PlayerPrefs.HasKey("GoldCurrent"));
        Assert.Contains("All Saves Deleted ", Harness.Log);

        var mesh = new GameObject("Rock").AddComponent<MeshCollider>();
        mesh.convex = true;
        // DisableConvex also reaches a MeshCollider created after the scene loaded.
        Call(gm, "DisableConvex");
        Assert.False(mesh.convex);

        // LoadLast takes the saved highest level, so the save must be written first. The reload
        // creates a new GameManager, which must put the player in the Havest car at level 5.
        PlayerData.HighestLevel = 5;
        PlayerData.instance.SaveData();
        gm.LoadLast();
        Harness.Do("wait 2");
        Assert.Equal(5, PlayerData.missionLevel);
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal(CarType.Havest, GameManager.instance.playerCar.type);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void RainDemoPansAndSetsRainAndLoopFades()
    {
        Harness.Start();
        var cam = new GameObject("Camera");
        cam.tag = "MainCamera";
        var camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        var demo = new GameObject("Demo").AddComponent<DemoScript2D>();
        demo.RainScript = demo.gameObject.AddComponent<RainScript2D>();
        // One arrow-key frame pans by a tenth of the orthographic view width (2 × size 5 × aspect)
        // per second, times the frame time. Two left presses and one right press leave the camera
        // one step left of the origin.
        float step = 2 * 5 * camera.aspect * 0.1f * EngineHost.frameTime;
        Harness.Do("key LeftArrow", "key LeftArrow", "key RightArrow");
        Assert.Equal(-step, cam.transform.position.x, 4);
        demo.RainSliderChanged(0.7f);
        demo.CollisionToggleChanged(false);
        // The slider value becomes RainIntensity directly. The collision toggle sets the mask to 0
        // when off and -1, meaning every layer, when on.
        Assert.Equal((0.7f, 0), (demo.RainScript.RainIntensity, demo.RainScript.CollisionMask));
        demo.CollisionToggleChanged(true);
        Assert.Equal(-1, demo.RainScript.CollisionMask);

        // Play starts the clip at volume 0, and each Update fades it toward the target of 0.5.
        // Stop fades it toward 0 and then stops playback; the 2000-step cap keeps a fade that
        // never ends from hanging the test.
        var loop = new LoopingAudioSource(demo, AudioClip.Create("rain", 44100, 1, 44100, false));
        loop.Play(0.5f);
        Assert.Equal((true, 0f), (loop.AudioSource.isPlaying, loop.AudioSource.volume));
        for (int i = 0; i < 500; i++)
            loop.Update();
        Assert.Equal(0.5f, loop.AudioSource.volume, 3);
        loop.Stop();
        for (int i = 0; i < 2000 && loop.AudioSource.isPlaying; i++)
            loop.Update();
        Assert.False(loop.AudioSource.isPlaying);
        Assert.InRange(loop.AudioSource.volume, 0f, 0.001f);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void TestCarDrivesRearAndSteersFront()
    {
        Harness.Start();
        var car = new GameObject("TestCar").AddComponent<carTest>();
        WheelCollider Wheel(string name) => new GameObject(name).AddComponent<WheelCollider>();
        (car.WheelCollFR, car.WheelCollFL, car.WheelCollRR, car.WheelCollRL) = (Wheel("FR"), Wheel("FL"), Wheel("RR"), Wheel("RL"));
        // Motor torque is 40 × vertical input 0.5 = 20 on the rear wheels only. Horizontal -1
        // steers only the front wheels, to -30 degrees.
        car.MotorTorque = 40;
        Harness.Do("axis Vertical 0.5", "axis Horizontal -1");
        Assert.Equal((20f, 20f, 0f, 0f), (car.WheelCollRR.motorTorque, car.WheelCollRL.motorTorque, car.WheelCollFR.motorTorque, car.WheelCollFL.motorTorque));
        Assert.Equal((-30f, -30f, 0f), (car.WheelCollFR.steerAngle, car.WheelCollFL.steerAngle, car.WheelCollRR.steerAngle));
        Assert.Null(EngineHost.lastException);
    }
}
