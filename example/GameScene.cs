/*
 * Builds the Game scene entirely in code and hands the pieces to GameManager. Build first adds the
 * shared scene services, terrain and cameras. It then adds mission points, free-ride places, the
 * finish zone, cars, bots, logs and trees, trigger zones and respawn points. Next it adds the task
 * controller, fed from StoryMissions.txt, and finally the GUI. The order matters: mission points
 * are created before any Point lookup, and the story table is parsed before car assignments, level
 * data and per-mission objects are built from tc.story. Gui fits the evac car with tow gear
 * through TowTruck and the harvester car with its boom through Harvester. It then wires every
 * panel and button to GameManager, TaskController and those tools.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// The "Game" scene: the valley with its mission points, places, cars, bots, zones and the game GUI.
/// </summary>
static class GameScene
{
    /// <summary>
    /// Holds one spot per PointType, taken in enum order. The loop below indexes this array by enum
    /// position, so PointType may have at most eleven values.
    /// </summary>
    static readonly Vector3[] pointSpots =
    {
        V(0, 0, 0), V(300, 0, 100), V(-250, 0, 300), V(500, 0, -200), V(100, 0, -150), V(-400, 0, -100),
        V(200, 0, 400), V(-100, 0, -450), V(600, 0, 300), V(-500, 0, 450), V(0, 0, 700),
    };

    public static void Build()
    {
        Scenes.PlayerData();
        Scenes.Audio();
        Scenes.EventSystem();
        Scenes.Ads();
        var gm = Obj("GameManager").Add<GameManager>();

        var terrain = Obj("Terrain");
        terrain.tag = "Terrain";
        terrain.Add<Terrain>().terrainData = new TerrainData();
        terrain.Add<TerrainCollider>().terrainData = terrain.GetComponent<Terrain>().terrainData;

        var cam = Obj("MainCamera", null, V(0, 5, -10));
        cam.tag = "MainCamera";
        cam.Add<Camera>();
        cam.Add<RCCCarCamera>();
        cam.Add<RCCCamManager>();
        var mapCam = Obj("MapCamera", null, V(0, 900, 100)).Add<Camera>();
        mapCam.transform.rotation = Quaternion.Euler(90, 0, 0);
        mapCam.orthographic = true;
        mapCam.orthographicSize = 800;
        mapCam.enabled = false;

        var mp = Obj("MissionPoints").Add<MissionPoints>();
        var types = (PointType[])Enum.GetValues(typeof(PointType));
        for (int i = 0; i < types.Length; i++)
            Obj("(" + (i + 1) + ") " + types[i], mp.transform, pointSpots[i]);
        // Later code reads point positions through this lookup on the MissionPoints indexer.
        Transform Point(PointType p) => mp[p];

        var places = Obj("Places").Add<FreeRideController>();
        var placeTypes = (PlaceType[])Enum.GetValues(typeof(PlaceType));
        Set(places, "locationPlaces", placeTypes.Select((p, i) =>
        {
            // Places are spread at even angles around a circle. The radius cycles through 350, 470
            // and 590 with i % 3; for example, i = 4 gives radius 350 + 1 * 120 = 470.
            float a = i * Mathf.PI * 2 / placeTypes.Length, r = 350 + i % 3 * 120;
            var place = Obj(p.ToString(), places.transform, V(Mathf.Cos(a) * r, 0, Mathf.Sin(a) * r)).Add<LocationPlace>();
            place.placeType = p;
            return place;
        }).ToArray());

        // The finish zone sits at the Village point. The same object is passed on as the finish
        // reference to the task controller and to the story missions.
        var finish = Zone<FinishMission>("Finish", null, Point(PointType.Village).position, V(12, 6, 12)).gameObject;
        finish.tag = "Finish";
        finish.Add<MeshRenderer>();
        finish.Add<PlayerCloseToTarget>();

        var canvas = Ui("GameCanvas", null);
        canvas.Add<Canvas>();
        var c = canvas.transform;
        var timer = Ui("Timer", c).Add<Timer>();
        var storyTimer = Ui("StoryTimer", c).Add<StoryTimer>();
        var cars = Obj("Cars").transform;
        // One car is made per CarType, in enum order, 6 units apart along x starting at -21. The
        // third car (i = 2), for example, stands at x = -9.
        var carViews = ((CarType[])Enum.GetValues(typeof(CarType))).Select((t, i) => Car(t, cars, V(-21 + i * 6, 0, 10))).ToArray();
        var evac = carViews.First(v => v.type == CarType.Evac);
        var harvester = carViews.First(v => v.type == CarType.Havest);

        var bots = Obj("Bots").Add<BotController>();
        bots.bots = new[]
        {
            Bot("pickup_Eva", bots.transform, Point(PointType.GasStation).position + V(15, 0, 0)),
            Bot("KRAZ_Eva", bots.transform, Point(PointType.Garage).position + V(30, 0, 25)),
            Bot("URAL_Eva", bots.transform, Point(PointType.Village).position + V(-20, 0, 15)),
        };
        // Both trailer bodies are linked to the evac truck's rigidbody and start near the origin.
        var evacRb = evac.GetComponent<Rigidbody>();
        foreach (var name in new[] { "EvacuatedUAZ", "EvacuatedKAMAZ" })
        {
            var go = Obj(name, null, V(-3, 0, 2));
            go.Add<Rigidbody>().mass = 2000;
            Box(go, V(2, 2, 5));
            var body = go.Add<KostilBody>();
            body.isTrailer = true;
            body.isBot = false;
            body.carRigidbody = evacRb;
        }

        var forest = Point(PointType.Forest).position;
        var trees = Obj("Trees").transform;
        for (int i = 0; i < 3; i++)
        {
            // Three trees get ids 0 to 2. Each has a log lying 4 units nearer on z and half a unit
            // up, spaced 6 apart on x.
            Obj("Tree" + (i + 1), trees, forest + V(10 + i * 6, 0, 8)).Add<TreeIds>().Id = i;
            var log = Obj("ForestLog" + (i + 1), trees, forest + V(10 + i * 6, 0.5f, 4));
            log.tag = "Log";
            log.Add<Rigidbody>().mass = 300;
            Box(log, V(0.5f, 0.5f, 4));
            log.Add<kostilBody>().SelfRigidbody = log.GetComponent<Rigidbody>();
        }
        // The Prefabs holder is created with false, as the hidden panels are. The log and
        // explosion templates placed under it are therefore not live scene objects.
        var prefabs = Obj("Prefabs", null, false).transform;
        var wild = Obj("WildTrees", null, forest + V(-20, 0, 20)).Add<TreesKostil>();
        wild.treesContainer = trees;
        wild.log = Obj("TreeLog", prefabs);
        wild.log.tag = "Log";
        wild.log.Add<Rigidbody>().mass = 300;
        Box(wild.log, V(0.5f, 0.5f, 4));
        // The two pines are plain 1 by 10 by 1 box bodies under the wild-tree object.
        for (int i = 0; i < 2; i++)
            Box(Obj("Pine" + (i + 1), wild.transform, forest + V(-20 + i * 6, 0, 20)), V(1, 10, 1));

        var zones = Obj("Zones").transform;
        var fills = Obj("FillPoints").Add<FillPointsController>();
        // Fuel refills cost 50 and repairs cost 100, both handled by the same
        // FillPointsController.
        FillPoint("FuelStation", zones, Point(PointType.GasStation).position + V(0, 0, 12), StatType.Fuel, 50, fills);
        FillPoint("RepairStation", zones, Point(PointType.Garage).position + V(-12, 0, 0), StatType.Repair, 100, fills);
        Zone<DirtTrigger>("DirtZone", zones, Point(PointType.Farm).position + V(-40, 0, -40), V(40, 4, 40));
        Zone<SnowTrigger>("SnowZone", zones, Point(PointType.Mine).position + V(30, 0, -30), V(60, 4, 60));
        Zone<LoseTrigger>("LoseZone", zones, Point(PointType.Mine).position + V(-40, -20, 0), V(80, 10, 20));
        Zone<GameOver>("GameOverZone", zones, Point(PointType.Lake).position + V(0, -2, 30), V(120, 4, 40));
        // Five respawn points are made in the listed order, each offset (5, 0.5, -5) from its
        // mission point. The half-unit lift keeps them above the ground.
        gm.resPoints = new[] { PointType.Garage, PointType.Village, PointType.GasStation, PointType.Forest, PointType.Port }
            .Select((p, i) => Obj("RespawnPoint" + (i + 1), zones, Point(p).position + V(5, 0.5f, -5)).transform).ToArray();

        var tc = Obj("TaskController", null, Point(PointType.Garage).position).Add<TaskController>();
        var sphere = tc.GetComponent<SphereCollider>();
        sphere.isTrigger = true;
        // The trigger sphere of radius 10 around the garage point is taken from the controller's
        // object and made a trigger here.
        sphere.radius = 10;
        tc.MP = mp;
        tc.freeRideController = places;
        tc.FiishPrefab = finish;
        tc.timer = timer;
        tc.damage = carViews[0].GetComponent<DamageController>();
        // The mission table is read from the application folder at build time; a missing file
        // throws here. It is wrapped as a TextAsset so ParseStoryMissions can fill tc.story.
        var table = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StoryMissions.txt"));
        tc.missions = new TextAsset(table);
        tc.ParseStoryMissions();
        // truckRows counts the rows whose action is at or before BarrelDelivery in ItemType order.
        // truck numbers those rows as they are assigned.
        int truckRows = tc.story.Count(t => t.actionRequired <= ItemType.BarrelDelivery), truck = 0;
        for (int i = 0; i < tc.story.Length; i++)
        {
            var task = tc.story[i];
            // Evacuation and trailer rows take the evac car and harvest rows take the harvester.
            // Any other row takes the next share of the first six CarType values.
            task.specialAuto = task.actionRequired switch
            {
                ItemType.Evacuate or ItemType.TrailerUAZ or ItemType.TrailerKAMAZ => CarType.Evac,
                ItemType.Harvest => CarType.Havest,
                _ => (CarType)(truck++ * 6 / truckRows),
            };
        }
        var data = ScriptableObject.CreateInstance<LevelData>();
        // Holds the chosen car for each story row, in row order.
        data.CarsOnCareerMode = tc.story.Select(t => t.specialAuto).ToList();
        data.PlayerCars = new List<PlayerCar>();
        gm.data = data;

        var missions = Obj("StoryMissions").Add<SetObjActiveOnLevel>();
        missions.Regime = GameMode.Story;
        missions.FinishPrefab = finish;
        missions.TaskCTRL = tc;
        // Each story row gets an inactive holder named by its one-based index. For evacuation
        // rows, it also gets a hidden tow destination at the task's finish position and a
        // TowTarget that points at it.
        missions.setActiveObj = tc.story.Select((task, i) =>
        {
            var level = Obj("(" + (i + 1) + ")", missions.transform, false);
            if (task.actionRequired == ItemType.Evacuate)
            {
                var destination = Obj("TowDestination", level.transform, task.FinishPosition.position, false);
                destination.Add<MeshRenderer>();
                Set(Obj("TowTarget", level.transform).Add<SetNewTarget>(), "newTarget", destination.transform);
            }
            return level;
        }).ToArray();
        // The checkpoints go under the first mission's holder, so they exist only while that
        // mission is switched on.
        var road = missions.setActiveObj[0].transform;
        Transform next = finish.transform;
        // The loop builds backwards so each checkpoint can point at the one after it: Checkpoint1
        // leads to 2, 2 to 3, and 3 to the finish. They sit at 1/4, 2/4 and 3/4 of the way from
        // Garage to Village. Only Checkpoint1 gets true as Zone's last argument.
        for (int i = 3; i >= 1; i--)
        {
            var spot = Vector3.Lerp(Point(PointType.Garage).position, Point(PointType.Village).position, i / 4f);
            var checkpoint = Zone<Checkpoint>("Checkpoint" + i, road, spot, V(10, 6, 10), i == 1);
            Set(checkpoint, "newTarget", next);
            next = checkpoint.transform;
        }

        var pool = Obj("Pool").Add<MonoPull>();
        var popups = Obj("Popup", pool.transform).transform;
        // Three hidden popups are pooled under Pool, each with its own text, shown for 1.5
        // seconds.
        foreach (var name in new[] { "PopupTemplate", "Popup1", "Popup2" })
        {
            var popup = Obj(name, popups, false).Add<InGamePopup>();
            popup.text = Txt("PopupText", popup.transform);
            popup.showTime = 1.5f;
        }

        // Point is passed as a delegate so Gui can place map marks on the garage and gas station.
        Gui(gm, tc, c, timer, storyTimer, fills, evac, harvester, mapCam, terrain, Point);

        gm.botController = bots;
        gm.pull = pool;
        gm.taskController = tc;
        gm.cars = carViews;
        // The explosion template lives under the hidden Prefabs holder.
        var explosion = Obj("Explosion", prefabs);
        explosion.Add<ParticleSystem>();
        gm.explosionPrefab = explosion;
        gm.MudAudioSource = Obj("MudSound", gm.transform).Add<AudioSource>();
        gm.SplashAudioSource = Obj("SplashSound", gm.transform).Add<AudioSource>();
    }

    static CarView Car(CarType type, Transform parent, Vector3 position)
    {
        var go = Obj(type.ToString(), parent, position);
        go.tag = "Player";
        var view = go.Add<CarView>();
        view.type = type;
        view.view = go;
        // The harvester burns fuel 1.5 times as fast; every other car burns at 1.
        view.fuelConsumption = type == CarType.Havest ? 1.5f : 1f;
        var rcc = go.Add<RCCCarControllerV2>();
        // Torque, top speed and mass rise with the CarType enum index n: 1800 + 200n, 60 + 5n and
        // 6000 + 500n. For n = 3 that gives 2400, 75 and 7500.
        rcc.engineTorque = 1800 + (int)type * 200;
        rcc.maxspeed = 60 + (int)type * 5;
        rcc.brake = 2000;
        go.Add<Rigidbody>().mass = 6000 + (int)type * 500;
        Box(go, V(2.5f, 3, 7));
        go.Add<RefreshUpgrade>();
        var damage = go.Add<DamageController>();
        damage.minCrashSpeed = 8;
        damage.damagePerSpeed = 4;
        var dirt = Obj("DirtParticles", go.transform).transform;
        // The dirt and splash particle objects start hidden.
        foreach (var name in new[] { "DirtLeft", "DirtRight", "Splash" })
            Obj(name, dirt, false).Add<ParticleSystem>();
        // Logs and barrels can fall and are strapped down, while the single oil tank cannot. All
        // three cargo sets start hidden.
        view.logs = Cargo("Logs", go.transform, "Log", 3, true);
        view.barrels = Cargo("Barrels", go.transform, "Barrel", 4, true);
        view.oil = Cargo("Oil", go.transform, "OilTank", 1, false);
        return view;
    }

    static GameObject Cargo(string name, Transform car, string piece, int count, bool canFall)
    {
        var cargo = Obj(name, car, false);
        for (int i = 0; i < count; i++)
        {
            var p = Obj(piece + (i + 1), cargo.transform);
            // Pieces stack backwards from the cab: piece i sits 2 up and at z = -1 - i, so with
            // three logs z runs -1, -2, -3.
            p.transform.localPosition = V(0, 2, -1 - i);
            p.Add<Rigidbody>().mass = 200;
            Box(p, V(1, 1, 1));
            if (canFall)
                p.Add<Log>();
        }
        if (canFall)
        {
            foreach (var side in new[] { "StrapL", "StrapR" })
            {
                var strap = Obj(side, cargo.transform).Add<Rope>();
                strap.startPosition = cargo.transform.GetChild(0);
                // The straps are added after the pieces, so children 0 to count - 1 are still the
                // pieces and each strap spans the first to the last one.
                strap.endPosition = cargo.transform.GetChild(count - 1);
            }
        }
        return cargo;
    }

    static CarEvacuation Bot(string name, Transform parent, Vector3 position)
    {
        var go = Obj(name, parent, position);
        // The tag marks this body as a car the tow truck can take.
        go.tag = "CarToEvacuate";
        go.Add<Rigidbody>().mass = 2500;
        Box(go, V(2, 2, 5));
        var car = go.Add<CarEvacuation>();
        // The hook point is placed in world space, 1.5 up and 2 forward of the bot's spawn.
        car.hookPos = Obj("HookPos", go.transform, position + V(0, 1.5f, 2)).transform;
        go.Add<KostilBody>();
        return car;
    }

    static void FillPoint(string name, Transform parent, Vector3 position, StatType stat, int cost, FillPointsController controller)
    {
        var point = Zone<FillPoint>(name, parent, position, V(8, 4, 8));
        point.fillStatType = stat;
        point.fillCost = cost;
        point.fillPointsController = controller;
    }

    /// <summary>The tow truck's crane, tips and joints.</summary>
    static (TowController tow, Manipulator crane) TowTruck(CarView evac)
    {
        var go = evac.gameObject;
        var t = go.transform;
        // Tow mode is switched on in the evac car's own controller.
        go.GetComponent<RCCCarControllerV2>().towOn = true;
        var tow = go.Add<TowController>();
        tow.standartOffset = V(0, 1.8f, 6.5f);
        tow.offsetY = 0;
        Set(tow, "towCollider", Box(Obj("TowPlatform", t), V(2.4f, 0.5f, 3)));
        tow.carHand = Obj("CarHand", t);
        tow.carHand.transform.localPosition = V(0, 1, -4);
        // The two tips are mirrored 0.8 to each side, 0.5 up and 4.5 behind the car's origin.
        tow.towTipLeft = TowTip("TowTipLeft", t, -0.8f);
        tow.towTipRight = TowTip("TowTipRight", t, 0.8f);
        var evacuator = go.Add<Evacuator>();
        evacuator.LeftJoint = Obj("JointLeft", t).Add<ConfigurableJoint>();
        evacuator.RightJoint = Obj("JointRight", t).Add<ConfigurableJoint>();
        go.Add<PlayerAnimSounds>();

        var crane = go.Add<Manipulator>();
        crane.sensitivity = 1f;
        crane.handSensitivity = 1f;
        // Each crane joint takes a pair of limits: the base from 40 to -10, the boom from 1.3 to
        // 0, and the hand from -90 to 90.
        crane.crane1lim1 = 40;
        crane.crane1lim2 = -10;
        crane.crane2lim1 = 1.3f;
        crane.crane2lim2 = 0f;
        crane.crane3lim1 = -90;
        crane.crane3lim2 = 90;
        crane.ropeLimit = 3f;
        // The crane parts are nested base, boom, hand, rope, so moving one part carries every part
        // below it.
        crane.craneRotUnit = Obj("CraneBase", t).transform;
        crane.craneRotUnit.localPosition = V(0, 2, -1);
        crane.craneUnit = Obj("CraneBoom", crane.craneRotUnit).transform;
        crane.handUnit = Obj("CraneHand", crane.craneUnit).transform;
        crane.ropeUnit = Obj("CraneRope", crane.handUnit).transform;
        // Both ropes are jointed to the evac car's own rigidbody. Only the left rope gets a
        // renderer.
        crane.leftRope = Rope("RopeLeft", crane.ropeUnit, evac.GetComponent<Rigidbody>());
        crane.rightRope = Rope("RopeRight", crane.ropeUnit, evac.GetComponent<Rigidbody>());
        crane.leftRope.gameObject.Add<MeshRenderer>();
        crane.leftCrook = Obj("CrookLeft", t).transform;
        crane.rightCrook = Obj("CrookRight", t).transform;
        return (tow, crane);
    }

    static Tow TowTip(string name, Transform car, float x)
    {
        var tip = Zone<Tow>(name, car, Vector3.zero, V(0.6f, 1, 1.5f));
        tip.transform.localPosition = V(x, 0.5f, -4.5f);
        return tip;
    }

    static Transform Rope(string name, Transform parent, Rigidbody body)
    {
        var rope = Obj(name, parent);
        rope.Add<ConfigurableJoint>().connectedBody = body;
        // The End child hangs one unit below the rope's origin.
        Obj(name + "End", rope.transform).transform.localPosition = V(0, -1, 0);
        return rope.transform;
    }

    /// <summary>The harvester's boom, grab, piston and ropes.</summary>
    static HarvestTree Harvester(CarView car)
    {
        var go = car.gameObject;
        var t = go.transform;
        var grab = go.Add<HarvestTree>();
        grab.completeDelay = 1.5f;
        var skidder = go.Add<Skidder_Tigercat>();
        var turn = Obj("BoomBase", t).transform;
        turn.localPosition = V(0, 2.5f, -1.5f);
        var boom = Obj("Boom", turn).transform;
        // The arm chain is boom base, boom, stick, rotator and grapple. Each part is placed by a
        // world offset from its parent and parented to it, so turning one part moves the rest.
        var stick = Obj("Stick", boom, boom.position + V(0, 1, 4)).transform;
        var rotator = Obj("Rotator", stick, stick.position + V(0, 0, 3)).transform;
        var head = Obj("Grapple", rotator, rotator.position).transform;
        Box(head.gameObject, V(2, 2, 2), true);
        grab.holdPoint = Obj("HoldPoint", head, head.position + V(0, -1, 0)).transform;
        var look = Obj("GrappleLook", t, head.position + V(0, -3, 0)).transform;
        // Every part turns at 30. A part is limited only when min and max differ, so the rotator,
        // given 0 and 0, turns freely.
        MovingPart Part(Transform p, string axis, MovingPart.axisOfRotation a, float min, float max) => new MovingPart
        {
            part = p, speedAngle = 30, current_axis = a, isLimited = min != max, minAngle = min, maxAngle = max,
            limitCondition = 2, InputAxesName = axis, harvestTreeSkr = grab,
        };
        // Each joint is driven by its named input axis: horizontal sticks turn the base and
        // rotator, vertical sticks lift the boom and stick.
        skidder.parts = new List<MovingPart>
        {
            Part(turn, "LeftJHor", MovingPart.axisOfRotation.axis_y, -90, 90),
            Part(boom, "LeftJVert", MovingPart.axisOfRotation.axis_x, -10, 45),
            Part(stick, "RightJVert", MovingPart.axisOfRotation.axis_x, -30, 60),
            Part(rotator, "RightJHor", MovingPart.axisOfRotation.axis_z, 0, 0),
        };
        // The piston is drawn as a line from its base on the turning unit to its top on the boom,
        // and its length is updated as they move.
        var pistonLine = Obj("PistonLine", turn).Add<LineRenderer>();
        var pistonBase = Obj("PistonBase", turn, turn.position + V(0, 0, 1)).transform;
        var pistonTop = Obj("PistonTop", boom, boom.position + V(0, 0.5f, 2.5f)).transform;
        skidder.pistons = new List<Piston>
        {
            new Piston
            {
                pistonName = "BoomPiston", part = Obj("BoomPiston", turn).transform, pos1 = pistonBase, pos2 = pistonTop,
                updatePistonSize = true, axisToRotate = MovingPart.axisOfRotation.axis_x,
                activePistonParts = new List<ActivePistonPart> { new ActivePistonPart { line = pistonLine, pos1 = pistonBase, pos2 = pistonTop } },
            },
        };
        skidder.oneDirectionParts = new List<PartAlwaysLookOneDirection>
        {
            new PartAlwaysLookOneDirection { part = head, objectToLook = look, axisToChangeForPointLook = MovingPart.axisOfRotation.axis_y },
        };
        foreach (var side in new[] { "RopeL", "RopeR" })
        {
            var rope = Obj(side, t).Add<Rope>();
            rope.startPosition = rotator;
            rope.endPosition = grab.holdPoint;
        }
        return grab;
    }

    static void Gui(GameManager gm, TaskController tc, Transform c, Timer timer, StoryTimer storyTimer, FillPointsController fills,
        CarView evac, CarView harvester, Camera mapCam, GameObject terrain, Func<PointType, Transform> point)
    {
        var common = Ui("CommonGUI", c, false);
        gm.commonGUI = common;
        gm.moneyText = Txt("Money", common.transform, "0");
        gm.DirtImage = Ui("DirtImage", common.transform).Add<Image>();
        Btn("Rescue", common.transform, gm.RescueButton);
        // map stays null until it is assigned near the end of this method. The Map button's lambda
        // captures the variable, so it must not be clicked before Gui returns.
        MapPopup map = null;
        Btn("Map", common.transform, () => map.Show());
        var pause = Ui("PausePanel", c, false);
        // Pause and Resume both change the game state and show or hide the pause panel.
        Btn("Pause", common.transform, () => { gm.Pause(); pause.SetActive(true); });
        Btn("Resume", pause.transform, () => { gm.Play(); pause.SetActive(false); });
        Btn("PauseRestart", pause.transform, gm.Restart);
        Btn("PauseMenu", pause.transform, gm.Menu);
        // The steering buttons pass types 1, 2 and 3 in the order wheel, tilt, buttons.
        Btn("SteerWheel", pause.transform, () => gm.SetStereringType(1));
        Btn("SteerTilt", pause.transform, () => gm.SetStereringType(2));
        Btn("SteerButtons", pause.transform, () => gm.SetStereringType(3));

        var car = Ui("CarGUI", c, false);
        var ct = car.transform;
        gm.commonCarGUI = car;
        gm.lowOffButton = Btn("LowOff", ct, gm.LowGear).gameObject;
        // Each toggle is a pair of buttons bound to the same handler, with the On button starting
        // hidden.
        gm.lowOnButton = Btn("LowOn", ct, gm.LowGear, false).gameObject;
        gm.diffLockOffButton = Btn("DiffLockOff", ct, gm.DiffLock).gameObject;
        gm.diffLockOnButton = Btn("DiffLockOn", ct, gm.DiffLock, false).gameObject;
        var stats = Obj("Stats").Add<StatsController>();
        stats.isCanDecrementFuel = true;
        // The slider order is fuel, then repair.
        Set(stats, "statSliders", new[] { Bar("FuelSlider", ct), Bar("RepairSlider", ct) });

        // The tow gear is built here because its buttons and panels need references from this GUI.
        var (tow, crane) = TowTruck(evac);
        var towCar = Ui("TowCarGUI", c, false);
        var towGui = Ui("TowGUI", c, false);
        gm.towCarGUI = towCar;
        gm.towGUI = towGui;
        tow.attachCar = Btn("Attach", towCar.transform, tow.ClickedAttach);
        Txt("AttachText", tow.attachCar.transform, "ATTACH");
        var towButton = Btn("TowButton", towCar.transform, null);
        var dashboard = towButton.gameObject.Add<RCCUIDashboardButton>();
        dashboard.carController = evac.GetComponent<RCCCarControllerV2>();
        // TowButton is created without a click handler and then bound to the dashboard button's
        // OnClicked.
        towButton.onClick.AddListener(dashboard.OnClicked);
        Set(tow, "towObject", towButton.gameObject);
        Set(tow, "timer", timer);
        var gear = towCar.Add<TowGear>();
        gear.gearBoxButton = Btn("Gear", towCar.transform, null);
        gear.gearBoxScrollbar = Ui("GearScrollbar", towCar.transform).Add<Scrollbar>();
        // CraneMode and DriveMode swap between the driving panel and the crane panel.
        Btn("CraneMode", towCar.transform, () => { towGui.SetActive(true); towCar.SetActive(false); });
        Btn("DriveMode", towGui.transform, () => { towGui.SetActive(false); towCar.SetActive(true); });
        ManipulatorScrollbar Lever(string name)
        {
            var s = Ui(name, towGui.transform).Add<ManipulatorScrollbar>();
            // Each lever starts at 0.5, the middle of its range.
            s.value = 0.5f;
            return s;
        }
        crane.craneScollbar = Lever("CraneScrollbar");
        crane.handScrollbar = Lever("HandScrollbar");
        crane.ropeScrollbar = Lever("RopeScrollbar");
        crane.craneRotScollbar = Lever("CraneRotScrollbar");

        var grab = Harvester(harvester);
        var logCar = Ui("LoggingCarGUI", c, false);
        var logGui = Ui("LoggingGUI", c, false);
        gm.loggingTruckCarGUI = logCar;
        gm.loggingTruckGUI = logGui;
        gm.loggingTruckSwitchButton = Btn("HarvestMode", logCar.transform, () => { logGui.SetActive(true); logCar.SetActive(false); });
        Btn("DropLog", logGui.transform, grab.BrosokLog);
        Btn("DriveModeLog", logGui.transform, () => { logGui.SetActive(false); logCar.SetActive(true); });

        var timerObj = timer.gameObject;
        timer.timerObj = Ui("TimerIcon", timerObj.transform);
        timer.timerText = Txt("TimerText", timerObj.transform);
        storyTimer.timerObj = Ui("StoryTimerIcon", storyTimer.transform);
        storyTimer.timerText = Txt("StoryTimerText", storyTimer.transform);
        // The story timer gets one level entry, 18, and one time entry, 300.
        storyTimer.levels = new List<int> { 18 };
        storyTimer.time = new List<float> { 300 };

        fills.fillButtonGO = Ui("FillPanel", c, false);
        var fp = fills.fillButtonGO.transform;
        fills.fillButton = Btn("Fill", fp, null);
        fills.messageText = Txt("FillMessage", fp);
        fills.costText = Txt("FillCost", fp);
        fills.moneyText = Txt("FillMoney", fp);

        var message = Ui("PopupMessage", c, false).Add<PoppupMessage>();
        message.messageText = Txt("PopupMessageText", message.transform);
        message.hideDelay = 2f;
        gm.poppupMessage = message;

        var text = Obj("TextManager").Add<TextManager>();
        var panel = Ui("MissionPanel", c, false);
        Set(text, "textObject", panel);
        Txt("Description", panel.transform);
        Btn("CloseDescription", panel.transform, () => panel.SetActive(false));
        gm.textManager = text;
        tc.textManager = text;

        // The chained assignment gives GameManager and TaskController the same win screen object.
        gm.winMenu = tc.win_screen = Win("WinScreen", c, "Reward",
            ("NextLevel", gm.NextLevel), ("WinRestart", gm.Restart), ("WinMenu", gm.Menu));
        gm.taskCompletionMenu = Win("TaskComplete", c, "TaskReward", ("TaskMenu", gm.Menu));
        var lose = Ui("LoseScreen", c, false);
        gm.lose_screen = tc.lose_screen = lose;
        gm.loseMessageText = Txt("LoseMessage", lose.transform, "MISSION FAILED");
        Btn("LoseRestart", lose.transform, gm.Restart);
        Btn("LoseMenu", lose.transform, gm.Menu);
        gm.lostLogMessage = Txt("LostLogMessage", c, "You lost your cargo!", false).gameObject;
        // TaskController is given the car panel, mission panel and both timers as its game GUI
        // set.
        tc.gameGUI = new[] { car, panel, timerObj, storyTimer.gameObject };

        var mapGo = Ui("MapPopup", c);
        var popup = mapGo.Add<Popup>();
        // The map popup is created active with closeOnAwake set.
        popup.closeOnAwake = true;
        Set(popup, "Name", "Map");
        map = mapGo.Add<MapPopup>();
        var back = Ui("MapBack", mapGo.transform, false).transform;
        RectTransform Mark(string name) => (RectTransform)Ui(name, back).Add<Image>().transform;
        map.MapCamera = mapCam;
        map.PlayerMark = Mark("PlayerMark");
        map.TargetMark = Mark("TargetMark");
        // Only one garage mark and one gas station mark are made, matching the single garage and
        // gas station points.
        map.GarageMarks = new[] { Mark("GarageMark") };
        map.GasStationMarks = new[] { Mark("GasStationMark") };
        map.garages = new[] { point(PointType.Garage) };
        map.gasStations = new[] { point(PointType.GasStation) };
        map.MainTerrain = terrain.transform;
        Btn("CloseMap", back, map.Close);

        var tutorial = Ui("Tutorial", c, false);
        Txt("TutorialText", tutorial.transform, "Hold the pedals to drive and follow the road to the target.");
        Btn("TutorialOk", tutorial.transform, () => { gm.TutorialCompleted(); tutorial.SetActive(false); });
        var towTutorial = Ui("TowTutorial", c, false);
        Txt("TowTutorialText", towTutorial.transform, "Drive up to the car, press ATTACH, then tow it to the target.");
        Btn("TowTutorialOk", towTutorial.transform, () => towTutorial.SetActive(false));
        var harvest = Ui("HarvestTutorial", c, false);
        var slides = harvest.Add<KostylHarvestTutorial>();
        slides.tutorialText = Txt("HarvestTutorialText", harvest.transform);
        slides.slides = new[]
        {
            "Drive to the forest.", "Move the boom with the left stick.", "Grab a log with the grapple.", "Push the left stick left to drop it.",
        };
        Btn("TutorialNext", harvest.transform, slides.OnScreenClick);
        gm.tutorialObject = tc.TutorialGO = tutorial;
        gm.tutorialTow = towTutorial;
        gm.tutorialLogging = harvest;
        var tutorials = Obj("Tutorials").Add<SetObjActiveOnLevel>();
        tutorials.Regime = GameMode.Story;
        // The array has 20 slots. Only indexes 0, 3 and 4 are filled with tutorials; the rest stay
        // null.
        tutorials.setActiveObj = new GameObject[20];
        tutorials.setActiveObj[0] = tutorial;
        tutorials.setActiveObj[3] = towTutorial;
        tutorials.setActiveObj[4] = harvest;

        var test = Ui("TestUI", c).Add<TestUI>();
        test.Back = Ui("TestBack", test.transform, false);
        test.TestInfo = Txt("TestInfo", test.transform, "", false);
        test.Mission = Ui("MissionInput", test.transform, false).Add<InputField>();

        var screen = Ui("LoadingScreen", c).Add<LoadingScreen>();
        // The loading screen slider and the loading progress bar both start at 0.
        screen.slider = Bar("LoadSlider", screen.transform, 0f);
        gm.LodadScreen = screen;
        var loading = Obj("Loading", c).Add<Loading>();
        loading.Back = Ui("LoadingBack", loading.transform, false);
        loading.Progress = Bar("Progress", loading.Back.transform, 0f);
    }

    static WinScreen Win(string name, Transform c, string reward, params (string name, UnityEngine.Events.UnityAction click)[] buttons)
    {
        // The screen starts hidden, with a reward label and one button per tuple, added in the
        // order given.
        var win = Ui(name, c, false).Add<WinScreen>();
        win.rewardText = Txt(reward, win.transform);
        foreach (var b in buttons)
            Btn(b.name, win.transform, b.click);
        return win;
    }
}
