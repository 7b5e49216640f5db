/*
 * Tests of the stage mechanics, run on a hosted engine. Nearly every test calls Mech.Stage first.
 * That boots the game, sets the static Mech.Player and StageController._controller, and
 * instantiates a prefab built by a delegate at that player's stage offset. The other helpers
 * (Start, Pause, Resume, Holds, NoErrors) read that shared state, so they must run after Stage.
 * Time advances only through Host.Step, StepSeconds or StepUntil. The theories in MoverTests and
 * PusherTests come from dictionaries that pair a builder with a run time and an expected pose or
 * velocity. Many tests end by pausing the stage and checking with Holds that nothing moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Set-up of the stage mechanic tests: the booted game, a sleeping StageController holding a HUD of
/// one player HUD, a player registered for the index with its run controller and camera (as
/// RunController.Setup joins them; the player's own messages stay off, they need the whole scene),
/// and a stage prefab instantiated under an InstantiatedStage at the player's stage offset, as
/// RunController.CreateStage does, its boxes hittable by rays.
/// </summary>
static class Mech
{
    /// <summary>
    /// Set by Stage to the player it registers. Tests reach the run controller, rigidbody and input
    /// through it. The field is static and shared, so it holds whichever player the last Stage call
    /// made; AddPlayer on its own does not replace it.
    /// </summary>
    public static Player Player;

    /// <summary>
    /// Builds the HUD first, then the controller, then the player, then the stage. The order
    /// matters: AddPlayer's Setup calls run after StageController._controller and its HUD exist.
    /// The same index goes to the player and to the InstantiatedStage, so the stage's mechanics
    /// follow that player's run controller. The default, PlayerIndex.Any, is what most tests use.
    /// </summary>
    public static GameObject Stage(Action<GameObject> build, PlayerIndex index = PlayerIndex.Any)
    {
        TestGame.Boot();
        // Off keeps the HUD object inactive while its template is attached, so none of its Awake
        // or OnEnable runs before _playerHUDTemplate is set. The object is activated only once
        // that field holds the template.
        HUD hud = Off<HUD>();
        RectTransform template = Add<RectTransform>(hud.gameObject);
        // The template object is deactivated before PlayerHUD is added, so the template component
        // stays dormant; only copies made from it are meant to run.
        template.gameObject.SetActive(false);
        hud._playerHUDTemplate = template.gameObject.AddComponent<PlayerHUD>();
        hud.gameObject.SetActive(true);
        // The controller stays on an inactive object. The tests need only the static _controller
        // slot and the _hud field that other components read, not the controller's own frames.
        StageController._controller = Off<StageController>();
        StageController._controller._hud = hud;
        Player = AddPlayer(index);
        // The builder delegate goes to Host.Asset with the name Stage. What gets positioned,
        // extended and returned is the instantiated copy, not that asset.
        GameObject stage = UnityEngine.Object.Instantiate(Host.Asset("Stage", build));
        // The stage goes to the same offset AddPlayer used for the player, so local layouts in the
        // prefab line up with the player. Tests on PlayerIndex.Two read this offset back from
        // stage.transform.position.
        stage.transform.position = Player._runController.GetStageOffset();
        var instantiated = stage.AddComponent<InstantiatedStage>();
        // Set after the move on the line before, so _basePosition holds the stage offset rather
        // than the prefab's origin.
        instantiated._basePosition = stage.transform.position;
        instantiated._playerIndex = index;
        // The true argument also takes in boxes on inactive children. Every BoxCollider is
        // registered with the host physics so rays can hit it; collider types other than
        // BoxCollider are not registered here.
        foreach (BoxCollider box in stage.GetComponentsInChildren<BoxCollider>(true)) Physics.HostAddBox(box);
        // One frame runs, so the stage's components have had their first update before the test
        // inspects them; several tests count spawned or pooled objects right after Stage returns.
        Host.Step();
        return stage;
    }

    /// <summary>A player ball at its stage's offset, registered with its run controller and camera.</summary>
    public static Player AddPlayer(PlayerIndex index)
    {
        // Each player gets its own sleeping RunController carrying the index. Mech.Start and the
        // tests raise its _stageStarted flag by hand, since the controller never runs.
        RunController run = Off<RunController>();
        run._playerIndex = index;
        var go = new GameObject("Player") { tag = "Player" };
        // The object is built inactive so nothing on it wakes until every field below is assigned;
        // it is activated only after Player has been disabled.
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>();
        // The minimap camera, rise particles and a renderer with PlayerRender are added as
        // children, giving Player's fields and child lookups real objects to point at.
        Add<Camera>(go, "Minimap Camera");
        var player = go.AddComponent<Player>();
        player._riseParticles = Add<ParticleSystem>(go);
        Add<MeshRenderer>(go).gameObject.AddComponent<PlayerRender>();
        // Only the array length is set; both material slots stay null.
        player._materials = new Material[2];
        player._runController = run;
        // Disabling Player before activation means the object's collider and rigidbody come alive
        // while Player's own per-frame messages never run. The body still moves under host
        // physics, which the pusher tests measure through _rigidbody.velocity.
        player.enabled = false;
        go.SetActive(true);
        // The player starts at its run controller's stage offset, the same point Stage later gives
        // the prefab.
        go.transform.position = run.GetStageOffset();
        // The camera is a separate top-level object tagged MainCamera, with its controller
        // disabled so it never follows the player by itself. DecorationTests move it by hand after
        // finding it through CameraController.GetCameraController.
        var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<CameraController>();
        camera._camera = camera.gameObject.AddComponent<Camera>();
        camera.enabled = false;
        // The pair is joined both ways under the index: the player with the camera, then the
        // camera with the player.
        player.Setup(index, camera);
        camera.Setup(index, player);
        return player;
    }

    /// <summary>A scene object whose component stays asleep, for the fields others read.</summary>
    public static T Off<T>() where T : Component
    {
        // The object is inactive before the component is added, so Awake and OnEnable wait for an
        // activation. For RunController and StageController that activation never comes in these
        // tests.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>A child object carrying a new component, set before the prefab is instantiated.</summary>
    public static T Add<T>(GameObject parent, string name = null, Vector3 position = default, Action<T> set = null) where T : Component
    {
        // With no name given, the type name is used. Tests find objects by these names, for
        // example the mover theory's search for a name ending in M.
        var go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(parent.transform);
        // The position is set after parenting and is in world space. While the builder runs, the
        // prefab sits at the origin, so these positions read as offsets within the stage.
        go.transform.position = position;
        // GetComponent comes first so that a type the new object already has, such as Transform in
        // Add<Transform>, is returned rather than added twice.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        // set runs once the component exists, is parented and is placed, so it can read the
        // position, assign fields, or add more children and sibling components.
        set?.Invoke(component);
        return component;
    }

    /// <summary>Add with a Rigidbody on the object.</summary>
    public static T Body<T>(GameObject parent, string name = null, Vector3 position = default, Action<T> set = null) where T : Component
    {
        // The Rigidbody is added before the caller's set runs, so set can already find it;
        // Body<Transform> thus gives a plain object with a body.
        return Add<T>(parent, name, position, m => { m.gameObject.AddComponent<Rigidbody>(); set?.Invoke(m); });
    }

    /// <summary>Starts the player's stage and runs the given time.</summary>
    public static void Start(float seconds)
    {
        // Only this player's flag is raised, so mechanics on another player's stage stay idle.
        // MechanicsWaitForTheirOwnPlayersStageToStart relies on that.
        Player._runController._stageStarted = true;
        Host.StepSeconds(seconds);
    }

    /// <summary>Pauses every mechanic of the stage, as the stage viewer does.</summary>
    public static void Pause(GameObject stage)
    {
        // Without the includeInactive argument, only active mechanics are paused; pooled objects
        // that are still inactive are left alone.
        foreach (StageMechanic mechanic in stage.GetComponentsInChildren<StageMechanic>()) mechanic.Pause();
    }

    /// <summary>Runs the given time and checks the objects hold still through it and no script failed.</summary>
    public static void Holds(float seconds, params Transform[] objects)
    {
        // Takes world position, rotation and local scale of each transform as tuples before
        // stepping. Assert.Equal then compares the sequences exactly, with no tolerance, so even a
        // tiny drift fails.
        var poses = objects.Select(t => (t.position, t.rotation, t.localScale)).ToArray();
        Host.StepSeconds(seconds);
        Assert.Equal(poses, objects.Select(t => (t.position, t.rotation, t.localScale)));
        // Runs after the pose check, so a moving object is reported before any logged script
        // error.
        NoErrors();
    }

    /// <summary>
    /// Resumes the same set Pause reaches: only mechanics on active objects.
    /// </summary>
    public static void Resume(GameObject stage)
    {
        foreach (StageMechanic mechanic in stage.GetComponentsInChildren<StageMechanic>()) mechanic.Resume();
    }

    /// <summary>A curve rising evenly from 0 to the value over one second.</summary>
    public static AnimationCurve Ramp(float value) => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, value));

    /// <summary>
    /// Unlike Pause, this includes inactive children. The Shellfire test uses that to count its ten
    /// pooled bullets before any is shown.
    /// </summary>
    public static T[] All<T>(GameObject stage) => stage.GetComponentsInChildren<T>(true);

    /// <summary>
    /// Joins all logged errors one per line as the failure message, so a failing test shows every
    /// script error at once.
    /// </summary>
    public static void NoErrors() => Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.1f)
    {
        // Compares the Euclidean distance against the tolerance. With the default 0.1, (2, 0.05,
        // 0) passes against (2, 0, 0).
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " but was " + actual);
    }
}

/// <summary>
/// Checks each mover three ways: it holds still before its player's stage starts, reaches a known
/// pose after a set time, and freezes once paused.
/// </summary>
public class MoverTests
{
    /// <summary>
    /// Each mover on the object "M" of the stage prefab, the seconds run after the stage starts,
    /// and the pose of "M" then (the rotation as euler angles; null where only the position counts).
    /// </summary>
    static readonly Dictionary<string, (Action<GameObject>, float, Vector3, Vector3?)> Movers = new()
    {
        ["MoveBackAndForth"] = (s => Mech.Add<MoveBackAndForth>(s, "M", set: m => { m._endPosition = Vector3.right * 4; m._duration = 2; m._noSmoothing = true; }), 1, new Vector3(2, 0, 0), null),
        ["MoveAlongPath"] = (s => Mech.Add<MoveAlongPath>(s, "M", set: m => { m._nodes = new[] { Vector3.right * 4, Vector3.zero }; m._duration = 4; }), 1, new Vector3(2, 0, 0), null),
        ["MoveWithCurve"] = (s => Mech.Add<MoveWithCurve>(s, "M", set: m => { m._curve = Mech.Ramp(1); m._axis = Axis.Y; m._duration = 2; }), 1, new Vector3(0, 0.5f, 0), null),
        ["Rotate"] = (s => Mech.Add<Rotate>(s, "M", set: m => m._angles = Vector3.up * 45), 1, Vector3.zero, new Vector3(0, 45, 0)),
        ["RotateAroundPivot"] = (s => Mech.Add<RotateAroundPivot>(s, "M", Vector3.right * 2, m => { m._pivot = s.transform; m._angles = Vector3.up * 90; }), 1, new Vector3(0, 0, -2), null),
        ["RotateWithIntervals"] = (s => Mech.Add<RotateWithIntervals>(s, "M", set: m => { m._angles = Vector3.up * 90; m._rotationDuration = 1; m._pauseDuration = 1; }), 0.5f, Vector3.zero, new Vector3(0, 45, 0)),
        ["RotateAroundPivotWithIntervals"] = (s => Mech.Add<RotateAroundPivotWithIntervals>(s, "M", Vector3.right * 2, m => { m._pivot = s.transform; m._angles = Vector3.up * 90; m._rotationDuration = 1; m._pauseDuration = 1; }), 0.5f, new Vector3(1.414f, 0, -1.414f), null),
        ["RollBackAndForth"] = (s => Mech.Add<RollBackAndForth>(s, "M", set: m => { m._distance = 4; m._duration = 4; m._diameter = 2; }), 2, new Vector3(0, 0, 2), new Vector3(2 / (2 * Mathf.PI) * 360, 0, 0)),
        ["Pendulum"] = (s => Mech.Add<AudioSource>(Mech.Body<Pendulum>(s, "M", set: m => { m._swingDuration = 1; m._swingAngle = 90; }).gameObject), 0.5f, Vector3.zero, new Vector3(0, 90, 0)),
        ["MovingCube"] = (s => Mech.Add<MovingCube>(s, "M", set: m => m._duration = 1), 0.5f, new Vector3(-0.414f, 1, 0), new Vector3(0, 0, -45)),
        ["DancingRing"] = (s => Mech.Add<DancingRing>(s, "M", set: m => { m._angle = 60; m._spinSpeed = 1; }), 0.5f, Vector3.zero, new Vector3(0, 0, 30)),
        ["Diverge"] = (s => Mech.Add<Diverge>(s, set: m => { Mech.Add<Transform>(m.gameObject, "M", Vector3.right * 2); Mech.Add<Transform>(m.gameObject, "N", Vector3.left * 2); m._distance = 2; m._duration = 2; }), 1, new Vector3(4, 0, 0), null),
        ["TrapDoor"] = (s => Mech.Add<TrapDoor>(s, "M", set: m => { m._openAngle = 90; m._waitDuration = 0.5f; m._aniDuration = 1; }), 1, Vector3.zero, new Vector3(0, 45, 0)),
        ["FlipOver"] = (s => Mech.Body<FlipOver>(s, "M", set: m => { m._flipDelay = 5; m._flipDuration = 2; }), 1, Vector3.zero, new Vector3(-90, 0, 0)),
        ["StackPlate"] = (s => Mech.Body<StackPlate>(s, "M", Vector3.right * 2, m => { m._pivot = s.transform; m._rotSpeed = 90; m._alignDelay = 1; m._alignDuration = 1; }), 1.5f, new Vector3(0, 0, -1), new Vector3(0, 90, 0)),
        ["ManholeCover"] = (s => Mech.Body<ManholeCover>(s, "M", set: m => { m._spinDuration = 4; m._sphere = Mech.Add<Rigidbody>(s, "Sphere"); m._sphere.gameObject.AddComponent<AudioSource>(); }), 2, Vector3.zero, new Vector3(0, 720 * MathHelper.SmoothLerpEnd(0.5f), 0)),
        ["Stretcher"] = (s => Mech.Add<StretcherPlate>(Mech.Add<Stretcher>(s, set: m => { m._stretchDuration = 2; m._restDuration = 1; }).gameObject, "Ver M", Vector3.right * 2), 1, new Vector3(1, 0, 0), null),
        ["Zipper"] = (s => Mech.Add<Zipper>(s, set: m => { m._zipperParts = new[] { Mech.Add<Rigidbody>(s, "M", Vector3.right) }; m._zipDistance = 2; m._moveDuration = 1; m._zipDelay = 1; }), 0.5f, new Vector3(2, 0, 0), null),
        ["ScoringCounter"] = (s => Mech.Add<ScoringCounter>(s, set: m => { m._scoreBlocks = new[] { Mech.Add<Rigidbody>(s, "M") }; m._shiftAmount = 2; m._shiftDuration = 2; m._waitInterval = 1; }), 1, new Vector3(1, 0, 0), null),
        ["DirectionsArrows"] = (s => Mech.Add<DirectionsArrows>(s, set: m => { Rigidbody[] Row(string side) => "0123".Select(i => Mech.Add<Rigidbody>(s, i + side)).ToArray(); m._leftSegments = Row("M"); m._rightSegments = Row("R"); }), 0.5f, new Vector3(-4, 0, 0), null),
        ["GhostLegBumper"] = (s => Mech.Body<GhostLegBumper>(s, "M", set: m => { m._speed = 2; m._direction = Vector3.forward; m._wrapPoint = -10; }), 1, new Vector3(0, 0, 2), null),
        ["PongBall"] = (s => Mech.Body<PongBall>(s, "M", set: m => { m._areaSize = new Vector2(4, 4); m._speed = Vector3.right * 2; }), 1.5f, new Vector3(1.12f, 0, 0), null),
        ["Bumper"] = (s => Mech.Body<Bumper>(s, "M", set: m => { m._recoilCurve = Mech.Ramp(1); m._duration = 1; m._speed = 0.5f; }), 1, new Vector3(0, 0.5f, 0), null),
        ["Spring"] = (s => Mech.Add<Spring>(s, set: m => { m._curve = Mech.Ramp(1); m._duration = 2; m._spring = Mech.Add<Rigidbody>(s, "M"); m._screw = Mech.Add<Transform>(s, "Screw"); }), 1, new Vector3(0, 0, 0.5f), null),
        ["Saxophone"] = (s => Mech.Add<Saxophone>(s, set: m => { m._platform = Mech.Add<Rigidbody>(s, "M"); m._blowHeight = 2; m._blowDuration = 5; m.gameObject.AddComponent<AudioSource>(); }), 1, new Vector3(0, 1.436f, 0), null),
        ["MatrixBullet"] = (s => Mech.Add<ParticleSystem>(Mech.Body<MatrixBullet>(s, "M", set: m => { m._speed = 2; m._slowdownDelay = 5; }).gameObject), 1, new Vector3(0, 0, -2), null),
    };

    /// <summary>
    /// Turns each key of Movers into a one-element argument row, so adding a dictionary entry adds
    /// a theory case without further code.
    /// </summary>
    public static IEnumerable<object[]> MoverNames => Movers.Keys.Select(name => new object[] { name });

    /// <summary>
    /// Worked cases from the table. MoveBackAndForth covers 4 units in 2 s without smoothing, so it
    /// is at x 2 after 1 s. MoveWithCurve samples Ramp(1) halfway through its 2 s, giving y 0.5.
    /// RotateAroundPivot turns a point at x 2 by 90° about the pivot's up axis, giving z -2.
    /// RollBackAndForth rolls 2 units in 2 s, and a diameter of 2 has circumference 2π, so the ball
    /// turns 2/(2π)·360 ≈ 114.6° about x.
    /// </summary>
    [Theory]
    [MemberData(nameof(MoverNames))]
    public void MoverWaitsForTheStageStartThenMovesAndFreezesWhenPaused(string mover)
    {
        // The angles value is null for entries where only the position is checked.
        var (build, seconds, position, angles) = Movers[mover];
        GameObject stage = Mech.Stage(build);
        // Matches by the end of the name so that prefixed names count. Stretcher's plate is Ver M,
        // and DirectionsArrows names its left row 0M to 3M, so the first in hierarchy order is
        // taken.
        Transform m = stage.GetComponentsInChildren<Transform>().First(t => t.name.EndsWith("M"));
        // 0.3 s before the stage starts: the mover must keep its exact pose and log no error.
        Mech.Holds(0.3f, m);
        Mech.Start(seconds);
        Mech.Near(position, m.position);
        // Quaternion.Angle compares orientations whatever Euler triple produced them. The 8°
        // margin absorbs the step size of the host clock.
        if (angles != null) Assert.True(Quaternion.Angle(Quaternion.Euler(angles.Value), m.rotation) < 8, "rotation " + m.rotation.eulerAngles);
        Mech.Pause(stage);
        // After Pause, further time must leave the pose unchanged.
        Mech.Holds(0.5f, m);
    }

    /// <summary>
    /// Builds the stage for player Two, then adds a second player, One, whose start must not move
    /// Two's mechanic.
    /// </summary>
    [Fact]
    public void MechanicsWaitForTheirOwnPlayersStageToStart()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Rotate>(s, "M", set: m => m._angles = Vector3.up * 90), PlayerIndex.Two);
        // AddPlayer does not touch Mech.Player, so Mech.Player still refers to the Two player
        // created by Stage.
        Player one = Mech.AddPlayer(PlayerIndex.One);
        one._runController._stageStarted = true;
        // Player One has started, yet the Rotate on Two's stage must hold still.
        Mech.Holds(0.5f, stage.transform.Find("M"));
        Mech.Player._runController._stageStarted = true;
        // Once Two's own flag is up, 0.5 s at 90° a second turns the object away from identity.
        Host.StepSeconds(0.5f);
        Assert.NotEqual(Quaternion.identity, stage.transform.Find("M").rotation);
    }

    [Fact]
    public void MoveWithStageSlidesAlongItsAxisWithThePlayersInput()
    {
        // Slides along x up to 2 units, driven by the player's input rather than by time.
        GameObject stage = Mech.Stage(s => Mech.Add<MoveWithStage>(s, "M", set: m => { m._moveDir = Vector3.right; m._moveDist = 2; }));
        Transform m = stage.transform.Find("M");
        // The input is set before the start, so the 0.3 s Holds also proves the mechanic ignores
        // input until the stage starts.
        Mech.Player._movement = Vector2.right;
        Mech.Holds(0.3f, m);
        Mech.Start(0.5f);
        // The wider 0.2 tolerance lets the expected 1.16 after 0.5 s range from 0.96 to 1.36.
        Mech.Near(Vector3.right * 1.16f, m.position, 0.2f);
        Mech.Pause(stage);
        Mech.Holds(0.5f, m);
    }

    [Fact]
    public void GhostLegBumperTurnsOntoTheCrossingLegOncePastAnIntersection()
    {
        // The bumper runs forward at speed 2. The intersection X sits at z 1 and is tagged
        // Gimmick, carrying forward and right as its two leg directions.
        GameObject stage = Mech.Stage(s => {
            Mech.Body<GhostLegBumper>(s, "M", set: m => { m._speed = 2; m._direction = Vector3.forward; m._wrapPoint = -10; });
            Mech.Add<BoxCollider>(s, "X", Vector3.forward, x => { x.tag = "Gimmick"; var leg = x.gameObject.AddComponent<GhostLegIntersection>(); leg._direction1 = Vector3.forward; leg._direction2 = Vector3.right; }); });
        Transform bumper = stage.transform.Find("M");
        Mech.Start(0.3f);
        // The trigger message is sent by hand through Host.Send rather than through a physics
        // overlap, while the bumper is still short of the crossing at z 0.6.
        Host.Send(bumper.gameObject, "OnTriggerEnter", stage.transform.Find("X").GetComponent<Collider>());
        Host.StepSeconds(0.5f);
        // At speed 2, the bumper needs 0.2 s from z 0.6 to reach the crossing and has about 0.3 s
        // left. It must stop at z 1 (to three decimals) and head right, past x 0.2.
        Assert.Equal(1, bumper.position.z, 3);
        Assert.True(bumper.position.x > 0.2f);
    }
}

/// <summary>
/// Checks pushers by the velocity they give the player's rigidbody, and launchers, lifts and
/// switches by the poses and velocities they produce.
/// </summary>
public class PusherTests
{
    /// <summary>
    /// Each pusher of the stage prefab, where the player stands on the stage, and the player's
    /// velocity after the started stage runs one second.
    /// </summary>
    static readonly Dictionary<string, (Action<GameObject>, Vector3, Vector3)> Pushers = new()
    {
        ["Updraft"] = (s => Mech.Add<Updraft>(s, set: m => { m.gameObject.AddComponent<AudioSource>(); m._updraftParticles = Host.Asset("Air", p => p.AddComponent<ParticleSystem>()); }), Vector3.up * 2, Vector3.up * 15),
        ["WindFan"] = (s => Mech.Add<WindFan>(s, set: m => { m.gameObject.AddComponent<AudioSource>(); m._propeller = Mech.Add<Transform>(s, "Propeller"); m._windParticles = Host.Asset("Wind"); }), Vector3.forward * 3, Vector3.forward * 15),
        ["MagneticFloor"] = (s => Mech.Add<BoxCollider>(s, position: Vector3.up * 3).gameObject.AddComponent<MagneticFloor>(), Vector3.zero, Vector3.up * 12),
        ["ConveyorBelt"] = (s => Mech.Add<ConveyorBelt>(s, set: m => { m._speed = 2; m.gameObject.AddComponent<BoxCollider>(); m.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(); }), Vector3.up, Vector3.right * 0.5f),
    };

    /// <summary>
    /// One argument row per Pushers key, as in MoverTests.
    /// </summary>
    public static IEnumerable<object[]> PusherNames => Pushers.Keys.Select(name => new object[] { name });

    [Theory]
    [MemberData(nameof(PusherNames))]
    public void PusherPushesThePlayer(string pusher)
    {
        // Cases from the table. At y 2, Updraft must bring the player to up 15. At z 3, WindFan
        // must reach forward 15. A MagneticFloor box 3 units above the player gives up 12. A
        // ConveyorBelt of speed 2 under a player at y 1 gives right 0.5.
        var (build, at, velocity) = Pushers[pusher];
        GameObject stage = Mech.Stage(build);
        Mech.Player.transform.position = at;
        Mech.Start(0.1f);
        // The velocity is zeroed after the short start, so only the push during the measured
        // second counts, not any speed gained in the first 0.1 s.
        Mech.Player._rigidbody.velocity = Vector3.zero;
        Host.StepSeconds(1);
        // The tolerance is 5% of the expected speed: 0.75 for a speed of 15, but only 0.025 for
        // the conveyor's 0.5.
        Mech.Near(velocity, Mech.Player._rigidbody.velocity, velocity.magnitude * 0.05f);
        // Every AudioSource on the stage must be playing; for MagneticFloor, whose entry adds
        // none, this check passes on the empty set.
        Assert.All(stage.GetComponentsInChildren<AudioSource>(), a => Assert.True(a.isPlaying));
        Mech.NoErrors();
    }

    [Theory]
    [InlineData(0.8f, 10)]
    [InlineData(-0.8f, 0)]
    public void LauncherLaunchesAPlayerItMovesIntoOncePerCooldown(float side, float launch)
    {
        // The launcher rides a MoveWithCurve over Ramp(4) in 1 s, carries a BoxCollider and an
        // AudioSource, and launches with an upward force of 10.
        GameObject stage = Mech.Stage(s => Mech.Add<MoveWithCurve>(s, set: m => { m._curve = Mech.Ramp(4); m._duration = 1;
            m.gameObject.AddComponent<BoxCollider>(); m.gameObject.AddComponent<AudioSource>(); m.gameObject.AddComponent<Launcher>()._force = Vector3.up * 10; }));
        var launcher = stage.GetComponentInChildren<Launcher>();
        // The threshold is set on the instantiated launcher after Stage, so it replaces whatever
        // value the component took at creation.
        launcher._launchThreshold = 0.05f;
        Mech.Start(0.2f);
        Assert.True(launcher.GetComponent<AudioSource>().isPlaying);
        Mech.Player.transform.position = launcher.transform.position + Vector3.right * side;
        // The same collision is reported twice in one frame. The exact Equal then demands a single
        // launch of 10, not 20, with the player at x +0.8, and no launch at all at x -0.8.
        Host.Send(launcher.gameObject, "OnCollisionStay", new Collision(Mech.Player.gameObject));
        Host.Send(launcher.gameObject, "OnCollisionStay", new Collision(Mech.Player.gameObject));
        Assert.Equal(Vector3.up * launch, Mech.Player._rigidbody.velocity);
    }

    [Fact]
    public void TrippingFixLiftsThePlayerWithItsPlatformAndSinksWhenLeft()
    {
        // The TrippingFix sits on a plain child so its own transform can move 0.1 units.
        GameObject stage = Mech.Stage(s => Mech.Add<TrippingFix>(Mech.Add<Transform>(s).gameObject, set: m => m._moveDistance = 0.1f));
        var fix = stage.GetComponentInChildren<TrippingFix>();
        fix._playerIsOn = true;
        // Steps frames until the mechanic clears the _playerIsOn flag it was given. The lift to y
        // 0.1 is then checked.
        Host.StepUntil(() => !fix._playerIsOn);
        Assert.Equal(0.1f, fix.transform.position.y, 4);
        Host.StepSeconds(0.1f);
        // 0.1 s after the player has left, the platform must have sunk to -0.1 while the player
        // stays at y 0.2, to four decimals.
        Assert.Equal(-0.1f, fix.transform.position.y, 4);
        Assert.Equal(0.2f, Mech.Player.transform.position.y, 4);
    }

    [Fact]
    public void SwitchLowersItsPlatformOnceWhenThePlayerEntersAndFreezesWhenPaused()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Switch>(s, set: m => m._platform = Mech.Add<Transform>(s, "Platform")));
        var button = stage.GetComponentInChildren<Switch>();
        // The trigger enter is sent by hand. Pausing right after it must keep the platform still
        // for 0.2 s, even though the switch has fired.
        Host.Send(button.gameObject, "OnTriggerEnter", Mech.Player.GetComponent<Collider>());
        Mech.Pause(stage);
        Mech.Holds(0.2f, button._platform);
        Mech.Resume(stage);
        // A second enter after resuming must not lower the platform again: after 0.2 s it is
        // expected at y -2, a single drop.
        Host.Send(button.gameObject, "OnTriggerEnter", Mech.Player.GetComponent<Collider>());
        Host.StepSeconds(0.2f);
        Assert.Equal(-2, button._platform.position.y, 4);
    }
}

/// <summary>
/// Checks traps that spawn, move or drop objects: spikes, scissor lines, shockwave rings, cannon
/// bullets and snowballs. Each must move on schedule and hold still while paused.
/// </summary>
public class TrapTests
{
    [Fact]
    public void SpikeFenceAdvancesItsSpikesAroundTheFenceAndFreezesWhenPaused()
    {
        // The spike template is a body on a child of the fence; the fence has 2 cycles, a 3×3 grid
        // of holes of size 1 and a 0.5 s move delay.
        GameObject stage = Mech.Stage(s => Mech.Add<SpikeFence>(s, set: m => { m._spikeTemplate = Mech.Body<Transform>(m.gameObject).gameObject;
            m._spikeCycles = 2; m._holeRowCount = 3; m._holeColumnCount = 3; m._holeSize = 1; m._moveDelay = 0.5f; }));
        // Only bodies on active objects count, and four are expected before the stage starts.
        Transform[] spikes = Mech.All<Rigidbody>(stage).Where(r => r.gameObject.activeSelf).Select(r => r.transform).ToArray();
        Assert.Equal(4, spikes.Length);
        Mech.Start(0.8f);
        // Sorting by x then y makes the comparison independent of the order in which the spikes
        // were spawned.
        Vector3[] at = spikes.Select(t => t.position).OrderBy(p => p.x).ThenBy(p => p.y).ToArray();
        Assert.All(new[] { new Vector3(0, 2, 0), Vector3.right, new Vector3(1, 2, 0), Vector3.right * 2 }.Zip(at), p => Mech.Near(p.First, p.Second));
        // Steps a further 0.25 s before pausing, so the freeze is checked at a later point of the
        // spike cycle than the position check.
        Host.StepSeconds(0.25f);
        Mech.Pause(stage);
        Mech.Holds(0.5f, spikes);
    }

    [Fact]
    public void ScissorsDropTheLeadSegmentsAndShiftBothLinesAndFreezeWhenPaused()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Scissors>(s, set: m => {
            // The front line is A at z 3 and B at the origin; the back line is C at x 1. The start
            // positions of the two queues are set next.
            m._frontQueueGos = new[] { Mech.Add<Rigidbody>(s, "A", Vector3.forward * 3), Mech.Add<Rigidbody>(s, "B") };
            m._backQueueGos = new[] { Mech.Add<Rigidbody>(s, "C", Vector3.right) };
            m._frontQueueStartPos = Vector3.back * 3; m._backQueueStartPos = new Vector3(1, 0, 3); }));
        var scissors = stage.GetComponentInChildren<Scissors>();
        Mech.Start(1.9f);
        // After 1.9 s, the lead front segment must have dropped below y -0.5.
        Assert.True(scissors._frontQueueGos[0].position.y < -0.5f);
        Mech.Pause(stage);
        Mech.Holds(0.5f, scissors._frontQueueGos[0].transform);
        Mech.Resume(stage);
        Host.StepSeconds(1.6f);
        // These checks read the mechanic's arrays again after 3.5 s in all, so they use whatever
        // order the mechanic now keeps the segments in.
        Mech.Near(Vector3.zero, scissors._frontQueueGos[0].position);
        Mech.Near(Vector3.forward * 3, scissors._frontQueueGos[1].position);
        Mech.Near(Vector3.right, scissors._backQueueGos[0].position);
    }

    [Fact]
    public void ShockwaveBouncesItsSphereThenSendsUpTheRingsWithASound()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Shockwave>(s, set: m => {
            m._sphere = Mech.Add<Rigidbody>(s, "Sphere"); m._sphere.gameObject.AddComponent<AudioSource>();
            m._rings = new[] { Mech.Add<Rigidbody>(s, "Ring"), Mech.Add<Rigidbody>(s, "Ring") }; }));
        var shockwave = stage.GetComponentInChildren<Shockwave>();
        Mech.Start(0.5f);
        // Half a second in, the sphere must be near y 5 and its sound silent; the landing sound is
        // expected only later.
        Mech.Near(Vector3.up * 5, shockwave._sphere.position, 0.2f);
        Assert.False(shockwave._sphere.GetComponent<AudioSource>().isPlaying);
        Host.StepSeconds(1);
        Assert.True(shockwave._sphere.GetComponent<AudioSource>().isPlaying);
        // One second later the sound plays and both rings have risen above y 0.8.
        Assert.True(shockwave._rings[0].position.y > 0.8f && shockwave._rings[1].position.y > 0.8f);
        Mech.Pause(stage);
        Mech.Holds(0.5f, shockwave._rings.Select(r => r.transform).ToArray());
    }

    [Fact]
    public void ShellfireCannonFiresBulletsThatFlyUntilTheirLifeEnds()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<BoxCollider>(s, set: c => {
            c.gameObject.AddComponent<AudioSource>();
            var cannon = c.gameObject.AddComponent<ShellfireCannon>();
            cannon._shootDelay = 5;
            // The cannon fires every 5 s, from a bullet prefab with a body, a sphere collider and
            // ShellfireBullet.
            cannon._bullet = Host.Asset("Bullet", b => { b.AddComponent<Rigidbody>(); b.AddComponent<SphereCollider>(); b.AddComponent<ShellfireBullet>(); }).GetComponent<ShellfireBullet>(); }));
        var cannon = stage.GetComponentInChildren<ShellfireCannon>();
        // Before the start, ten bullets already exist on the stage, all inactive: All counts them,
        // while the plain GetComponentsInChildren finds none.
        Assert.Equal(10, Mech.All<ShellfireBullet>(stage).Length);
        Assert.Empty(stage.GetComponentsInChildren<ShellfireBullet>());
        Mech.Start(0.5f);
        // Single requires exactly one active bullet after 0.5 s. It must be near z 10, with the
        // cannon's sound playing and collisions between bullet and cannon ignored.
        Transform bullet = stage.GetComponentsInChildren<ShellfireBullet>().Single().transform;
        Mech.Near(Vector3.forward * 10, bullet.position, 0.5f);
        Assert.True(cannon.GetComponent<AudioSource>().isPlaying);
        Assert.True(Physics.GetIgnoreCollision(bullet.GetComponent<Collider>(), cannon.GetComponent<Collider>()));
        Mech.Pause(stage);
        Mech.Holds(1, bullet);
        Mech.Resume(stage);
        Host.StepSeconds(2.6f);
        // After the pause and 2.6 s of running, the bullet must be deactivated rather than
        // destroyed, since its object is still readable.
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void SnowballSpawnerRollsOutSnowballsOfItsSizeAndMass()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<SnowballSpawner>(s, position: Vector3.up, set: m => {
            m._snowball = Host.Asset("Snowball", b => { b.AddComponent<Rigidbody>(); b.AddComponent<SphereCollider>(); b.AddComponent<Snowball>(); }).GetComponent<Snowball>();
            // The delay is pinned to exactly 1 s by setting min and max equal. The spawner's own
            // BoxCollider is the collider the snowballs must ignore.
            m._spawnDelayMin = m._spawnDelayMax = 1; m._initForce = Vector3.forward * 6; m._snowballSize = 2; m._snowballMass = 3; m._collidersToIgnore = new() { m.gameObject.AddComponent<BoxCollider>() }; }));
        Assert.Empty(stage.GetComponentsInChildren<Snowball>());
        Mech.Start(0.5f);
        Rigidbody snowball = stage.GetComponentsInChildren<Snowball>().Single().GetComponent<Rigidbody>();
        // The expected velocity, forward 2, equals the initial force 6 divided by the mass 3. The
        // expected scale 2 and position y 1 are the snowball size and the spawner's height.
        Assert.Equal((Vector3.up, Vector3.forward * 2, Vector3.one * 2), (snowball.position, snowball.velocity, snowball.transform.localScale));
        Assert.True(Physics.GetIgnoreCollision(snowball.GetComponent<Collider>(), stage.GetComponentInChildren<BoxCollider>()));
        Mech.Pause(stage);
        Host.StepSeconds(1);
        // A paused spawner must not add a second snowball during a full delay.
        Assert.Single(stage.GetComponentsInChildren<Snowball>());
    }

    [Fact]
    public void SnowballKeepsItsSpeedThroughAPauseAndVanishesBelowTheStage()
    {
        GameObject stage = Mech.Stage(s => Mech.Body<Snowball>(s));
        var snowball = stage.GetComponentInChildren<Snowball>();
        Rigidbody body = snowball.GetComponent<Rigidbody>();
        body.velocity = Vector3.down;
        // Pausing makes the body kinematic; the test then moves it below the stage while it is
        // frozen.
        snowball.Pause();
        Assert.True(body.isKinematic);
        snowball.transform.position = Vector3.down * 30;
        Host.Step();
        snowball.Resume();
        // Resume must restore the pre-pause velocity and dynamics. The object stays active for the
        // moment, although it is already below the stage.
        Assert.Equal((Vector3.down, false, true), (body.velocity, body.isKinematic, snowball.gameObject.activeSelf));
        Host.Step();
        // One frame later the snowball is gone and its velocity cleared, so the drop-out happens
        // on the next update, not inside Resume.
        Assert.Equal((Vector3.zero, false), (body.velocity, snowball.gameObject.activeSelf));
    }
}

/// <summary>
/// Checks moving and shifting platforms: each holds before the start, reaches a known layout, and
/// freezes while paused.
/// </summary>
public class PlatformTests
{
    [Fact]
    public void IncrementPlatformRunsFourPlatformsRoundItsPathOnItsPlayersStage()
    {
        // The stage belongs to player Two, so all expected positions are added to that player's
        // stage offset.
        GameObject stage = Mech.Stage(s => Mech.Body<BoxCollider>(s, "M", set: b => b.gameObject.AddComponent<IncrementPlatform>()), PlayerIndex.Two);
        Vector3 stageOffset = stage.transform.position;
        // A further frame runs before the platforms are gathered. Four must exist, though the
        // builder made only one.
        Host.Step();
        Transform[] platforms = stage.GetComponentsInChildren<IncrementPlatform>().Select(p => p.transform).ToArray();
        Vector3[] expected = { new Vector3(-8, -0.5f, 0), new Vector3(1.5f, -0.5f, 0), new Vector3(8, -3.5f, 0), new Vector3(-1.5f, -3.5f, 0) };
        // Zip pairs each expected offset with the platforms in hierarchy order.
        Assert.All(expected.Zip(platforms), p => Mech.Near(stageOffset + p.First, p.Second.position));
        Assert.All(platforms, p => Assert.Equal(platforms[0].rotation, p.rotation));
        Mech.Holds(0.3f, platforms);
        Mech.Start(1);
        // After 1 s, the first platform must have moved from x -8 to about -4.2.
        Mech.Near(stageOffset + new Vector3(-4.2f, -0.5f, 0), platforms[0].position);
        Mech.Pause(stage);
        Mech.Holds(0.5f, platforms);
    }

    [Fact]
    public void EntropyPlatformWobblesAboutItsPlaceAndFreezesWhenPaused()
    {
        // The platform sits at z 3 with a 1 s cycle and an extent of 1.
        GameObject stage = Mech.Stage(s => Mech.Body<EntropyPlatform>(s, "M", Vector3.forward * 3, m => { m._entropyCycleDuration = 1; m._entropyExtents = 1; }));
        Transform platform = stage.transform.Find("M");
        Mech.Holds(0.3f, platform);
        Vector3 before = platform.position;
        Mech.Start(0.5f);
        Assert.NotEqual(before, platform.position);
        // It must have moved, yet stay within the extent of 1 around its placed position.
        Assert.True((platform.position - Vector3.forward * 3).magnitude <= 1);
        Mech.Pause(stage);
        Mech.Holds(0.5f, platform);
    }

    [Fact]
    public void VariableSizeExpandsItsObjectsInTurn()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<VariableSize>(s, set: m => {
            m._objects = new[] { Mech.Add<Transform>(m.gameObject, "A"), Mech.Add<Transform>(m.gameObject, "B") };
            // The two objects scale between 1 and 2 in 0.1 s, stay expanded for 0.5 s and wait 1
            // s.
            m._expandedScale = 2; m._contractedScale = 1; m._scaleDuration = 0.1f; m._expandDuration = 0.5f; m._waitDuration = 1; }));
        Transform[] objects = stage.GetComponentInChildren<VariableSize>()._objects;
        Mech.Start(0.3f);
        // Exact float equality: after 0.3 s, A is fully at 2 and B at 1.
        Assert.Equal(new[] { 2f, 1f }, objects.Select(t => t.localScale.x));
        Host.StepSeconds(1);
        // One second later they have swapped, so only one object is expanded at a time.
        Assert.Equal(new[] { 1f, 2f }, objects.Select(t => t.localScale.x));
        Mech.Pause(stage);
        Mech.Holds(0.5f, objects);
    }

    [Fact]
    public void MazeFloorShifterSlidesTheTileBesideTheHoleIntoIt()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<MazeFloorShifter>(s, set: m => {
            // One tile at x 1 beside the hole at the origin; the script r shifts it once.
            Mech.Body<BoxCollider>(s, "Tile", Vector3.right);
            m._shiftInstructions = new[] { new MazeFloorShifter.ShiftInstructions { _commands = "r" } };
            m._mazeCenter = Vector3.up; m._floorSize = 1; m._shiftDuration = 0.5f; m._shiftDelay = 1; }));
        Transform tile = stage.transform.Find("Tile");
        Mech.Start(0.25f);
        // Halfway (x 0.5) after 0.25 s of a 0.5 s shift means the first shift starts at the stage
        // start, not after the 1 s delay.
        Mech.Near(Vector3.right * 0.5f, tile.position);
        Mech.Pause(stage);
        Mech.Holds(0.5f, tile);
        Mech.Resume(stage);
        Host.StepSeconds(0.5f);
        // After resuming, the remaining 0.25 s of the shift plus slack must put the tile exactly
        // into the hole.
        Mech.Near(Vector3.zero, tile.position);
    }

    [Fact]
    public void MazeFloorShifterRetracesItsScriptBackToTheStartLayout()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<MazeFloorShifter>(s, set: m => {
            Mech.Body<BoxCollider>(s, "A", Vector3.right);
            Mech.Body<BoxCollider>(s, "B", new Vector3(1, 0, 1));
            m._shiftInstructions = new[] { new MazeFloorShifter.ShiftInstructions { _commands = "ru" } };
            m._mazeCenter = Vector3.up; m._floorSize = 1; m._shiftDuration = 0.5f; m._shiftDelay = 0.5f; }));
        // With 0.5 s shifts and 0.5 s gaps, the two shifts of ru must be complete by 1.8 s: A has
        // moved into the hole and B has followed into A's old place.
        Mech.Start(1.8f);
        Mech.Near(Vector3.zero, stage.transform.Find("A").position);
        Mech.Near(Vector3.right, stage.transform.Find("B").position);
        Host.StepSeconds(2f);
        // Two seconds later the same shifts, run in reverse, must have put both tiles back in
        // their starting places, without logging any error.
        Mech.Near(Vector3.right, stage.transform.Find("A").position);
        Mech.Near(new Vector3(1, 0, 1), stage.transform.Find("B").position);
        Mech.NoErrors();
    }

    [Fact]
    public void SeesawTiltsAwayFromWhereItIsStoodOnAndCarriesItsSlider()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Seesaw>(s, set: m => {
            // The seesaw starts turned -90° about x; its fast lerp speed of 50 lets 0.05 s show a
            // clear tilt.
            m._rotLerpSpeed = 50; m.transform.rotation = Quaternion.Euler(-90, 0, 0);
            // The slider follows this seesaw with intensity 10, clamped to an extent of 1.
            Mech.Add<SlideWithSeesaw>(s, set: slide => { slide._seesaw = m; slide._slideIntensity = 10; slide._slideExtents = 1; }); }));
        var seesaw = stage.GetComponentInChildren<Seesaw>();
        Transform slider = stage.GetComponentInChildren<SlideWithSeesaw>().transform;
        Mech.Holds(0.2f, slider);
        // Setting the hot spot on the forward side must tilt the board by about 3.5° about x,
        // applied in front of the starting -90°.
        seesaw.SetHotSpot(Vector3.forward);
        Host.StepSeconds(0.05f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(3.5f, 0, 0) * Quaternion.Euler(-90, 0, 0), seesaw.transform.rotation) < 0.1f);
        // The slider must have slid 0.61 units forward in the same 0.05 s.
        Mech.Near(Vector3.forward * 0.61f, slider.position);
        Mech.Pause(stage);
        Mech.Holds(0.5f, seesaw.transform, slider);
    }

    [Fact]
    public void CollapsingPlatformFallsOnceStoodOnAndThenGoes()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<CollapsingPlatform>(s, set: m => { m._collapseDelay = 0.1f; m._fallDistance = 2; }));
        var platform = stage.GetComponentInChildren<CollapsingPlatform>();
        platform.Collapse();
        Host.StepSeconds(0.6f);
        // A second Collapse is called while the fall is under way, just before the position check.
        platform.Collapse();
        // 0.6 s in, after the 0.1 s delay, the platform must be 0.5 units down.
        Mech.Near(Vector3.down * 0.5f, platform.transform.position);
        Mech.Pause(stage);
        Mech.Holds(0.5f, platform.transform);
        Mech.Resume(stage);
        Host.StepSeconds(0.6f);
        Assert.False(platform.gameObject.activeSelf);
        // Once it has fallen its full 2 units, the platform must be deactivated rather than
        // destroyed.
        Mech.Near(Vector3.down * 2, platform.transform.position);
    }

    [Fact]
    public void BumperRecoilsAboutTheCachedPoseOfItsMover()
    {
        GameObject stage = Mech.Stage(s => Mech.Body<Bumper>(s, "M", set: m => {
            // The recoil curve is a constant 1. The mover on the same object only caches its pose,
            // with 4 units in 2 s and no smoothing.
            m._recoilCurve = new AnimationCurve(new Keyframe(0, 1)); m._duration = 1;
            var mover = m.gameObject.AddComponent<MoveBackAndForth>();
            mover._cacheOnly = true; mover._endPosition = Vector3.right * 4; mover._duration = 2; mover._noSmoothing = true; }));
        Transform bumper = stage.transform.Find("M");
        Mech.Start(1);
        // After 1 s the cached pose is x 2, halfway, and the recoil adds the curve's 1 on y,
        // giving (2, 1, 0).
        Mech.Near(new Vector3(2, 1, 0), bumper.position);
    }
}

/// <summary>
/// Checks props that tint HUDs, materials, lights, sounds and animators, including what each does
/// while paused.
/// </summary>
public class PropTests
{
    [Fact]
    public void LightbulbDimsItsPlayersHudInPulsesAgainstItsGlow()
    {
        // The bulb's renderer has a material with white emission.
        GameObject stage = Mech.Stage(s => Mech.Add<MeshRenderer>(s, set: r => { r.sharedMaterial = new Material(); r.sharedMaterial.SetColor("_EmissionColor", Color.white); r.gameObject.AddComponent<Lightbulb>(); }));
        // The overlay is found on the player HUD copied from the template Stage installed; the
        // true argument also finds inactive images.
        var overlay = StageController._controller._hud.GetPlayerHUD(PlayerIndex.Any).GetComponentInChildren<UnityEngine.UI.Image>(true);
        Mech.Start(0.5f);
        Assert.Equal(0.3f, overlay.color.a, 1);
        // Reads material, the renderer's own instance, with one digit of precision. The emission's
        // red channel must match SmoothLerpStart at 0.625.
        Assert.Equal(MathHelper.SmoothLerpStart(0.625f), stage.GetComponentInChildren<MeshRenderer>().material.GetColor("_EmissionColor").r, 1);
        Mech.Pause(stage);
        Host.StepSeconds(0.5f);
        Assert.Equal(0.3f, overlay.color.a, 1);
        UnityEngine.Object.Destroy(stage);
        Host.Step();
        // Unity's bool conversion is false for a destroyed object: destroying the stage must take
        // this overlay with it.
        Assert.False(overlay);
    }

    [Fact]
    public void MemorizationLightsItsPanelsInTurnAndTheStoodOnPanelKeepsOnlyItsNeighboursSolid()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Memorization>(s, set: m => {
            m._baseColor = Color.white;
            // Three panels at x 0, 1 and 2, each with a box collider, a mesh collider and a
            // renderer with its own material.
            m._panels = Enumerable.Range(0, 3).Select(i => Mech.Add<LightPanel>(m.gameObject, "Panel", Vector3.right * i, p => {
                p.gameObject.AddComponent<BoxCollider>(); p.gameObject.AddComponent<MeshCollider>(); p.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(); })).ToArray(); }));
        LightPanel[] panels = stage.GetComponentInChildren<Memorization>()._panels;
        Mech.Player.transform.position = new Vector3(2, 1, 0);
        Mech.Start(0.15f);
        // With the player over panel 2, panel 2 and its neighbour, panel 1, keep their mesh
        // colliders, while panel 0 loses its collider.
        Assert.Equal(new[] { false, true, true }, panels.Select(p => p.GetComponent<MeshCollider>().enabled));
        Material first = panels[0].GetComponent<MeshRenderer>().sharedMaterial;
        // The first panel must be mid-fade, with alpha between 0.2 and 0.8.
        Assert.InRange(first.color.a, 0.2f, 0.8f);
        Mech.Pause(stage);
        Color color = first.color;
        Host.StepSeconds(0.5f);
        // Colors compare exactly, so any change during the pause fails.
        Assert.Equal(color, first.color);
    }

    [Theory]
    [InlineData(false, 45)]
    [InlineData(true, 0)]
    public void SearchlightOpensTheWalkwaysWhenThePlayerIsInItsUnblockedBeam(bool blocked, float open)
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Searchlight>(s, set: l => {
            // The shared material starts with _FadeDist 10; two walkways are the bodies that open.
            var r = l.gameObject.AddComponent<MeshRenderer>(); r.sharedMaterial = new Material(); r.sharedMaterial.SetFloat("_FadeDist", 10);
            l._walkways = new[] { Mech.Add<Rigidbody>(s, "W"), Mech.Add<Rigidbody>(s, "W") };
            // In the blocked case, a box on the Lightblock layer sits at y 2, between the light
            // and the player placed at y 5.
            if (blocked) Mech.Add<BoxCollider>(s, position: Vector3.up * 2).gameObject.layer = LayerMask.NameToLayer("Lightblock"); }));
        Transform[] walkways = stage.GetComponentInChildren<Searchlight>()._walkways.Select(w => w.transform).ToArray();
        Mech.Player.transform.position = Vector3.up * 5;
        Mech.Start(0.3f);
        Mech.Pause(stage);
        Mech.Holds(0.5f, walkways);
        Mech.Resume(stage);
        Host.StepSeconds(0.5f);
        // An open beam swings the walkways to -45° and +45° about y; a blocked one leaves both at
        // 0.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, -open, 0), walkways[0].rotation) < 1 && Quaternion.Angle(Quaternion.Euler(0, open, 0), walkways[1].rotation) < 1);
        // Blocked, the renderer's material instance must report _FadeDist 1.5; unblocked it keeps
        // the 10 set in the prefab.
        Assert.Equal(blocked ? 1.5f : 10, stage.GetComponentInChildren<MeshRenderer>().material.GetFloat("_FadeDist"), 3);
    }

    [Fact]
    public void LightningFlashesTheDirectionalLightsAndThunderFollows()
    {
        // A directional light and a controller pinned to a 0.5 s interval, a 0.1 s flash delay and
        // a 0.2 s thunder delay.
        GameObject stage = Mech.Stage(s => { Mech.Add<Light>(s, set: l => l.type = LightType.Directional); Mech.Add<LightningController>(s, set: c => {
            c._baseLightIntensity = 1; c._lightningIntensity = 3; c._lightningFalloffSpeed = 1; c._lightningFlashDelay = 0.1f;
            c._minLightningInterval = c._maxLightningInterval = 0.5f; c._minThunderDelay = c._maxThunderDelay = 0.2f; c._sfxThunders = new[] { new AudioClip() }; }); });
        // The builder adds no AudioSource, yet one is expected on the controller's object.
        var audio = stage.GetComponentInChildren<LightningController>().GetComponent<AudioSource>();
        // No Mech.Start: the lightning must run before the stage starts.
        Host.StepSeconds(0.6f);
        // At 0.6 s the light's intensity must be near the lightning value of 3, not yet back to
        // the base of 1.
        Assert.InRange(stage.GetComponentInChildren<Light>().intensity, 2.5f, 3);
        Assert.False(audio.isPlaying);
        Host.StepSeconds(0.2f);
        // Two tenths of a second later, the thunder plays with a clip set.
        Assert.True(audio.isPlaying);
        Assert.NotNull(audio.clip);
    }

    [Fact]
    public void LoopingStageSoundPitchFollowsSpeedAndPauseSilencesIt()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<LoopingStageSound>(s, set: l => {
            // A looping clip whose pitch range is 0.5 to 1.5, driven by a MoveWithCurve rising 5
            // units in 1 s.
            var source = l.gameObject.AddComponent<AudioSource>(); source.clip = new AudioClip(); source.loop = true; l._maxSpeedPerStep = 0.2f; l._minPitch = 0.5f; l._maxPitch = 1.5f;
            var move = l.gameObject.AddComponent<MoveWithCurve>(); move._curve = Mech.Ramp(5); move._duration = 1; }));
        var audio = stage.GetComponentInChildren<AudioSource>();
        Mech.Start(0.5f);
        // Half a second in, the pitch must be 0.75.
        Assert.Equal(0.75f, audio.pitch, 3);
        Mech.Pause(stage);
        Host.Step();
        Assert.False(audio.isPlaying);
        Mech.Resume(stage);
        Host.Step();
        Assert.True(audio.isPlaying);
        // Setting timeScale to 0 must also silence the sound, without a Pause call.
        Time.timeScale = 0;
        Host.Step();
        Assert.False(audio.isPlaying);
    }

    [Fact]
    public void PlaySoundWithIntervalsPlaysAfterItsDelayThenEachInterval()
    {
        // First play after 0.2 s, then one play every 0.5 s.
        GameObject stage = Mech.Stage(s => Mech.Add<PlaySoundWithIntervals>(s, set: p => { p.gameObject.AddComponent<AudioSource>(); p._initDelay = 0.2f; p._waitDuration = 0.5f; }));
        var audio = stage.GetComponentInChildren<AudioSource>();
        Mech.Start(0.1f);
        Assert.False(audio.isPlaying);
        Host.StepSeconds(0.2f);
        Assert.True(audio.isPlaying);
        // The source is stopped by hand so the next isPlaying check shows a fresh play.
        audio.Stop();
        Host.StepSeconds(0.5f);
        Assert.True(audio.isPlaying);
        audio.Stop();
        Mech.Pause(stage);
        Host.StepSeconds(1);
        // While paused, no new play starts within a full second.
        Assert.False(audio.isPlaying);
    }

    [Fact]
    public void PulsateUIPulsesBehindItsImageUntilDisabled()
    {
        // No stage is built: the icon sits under a bare HUD object.
        TestGame.Boot();
        var icon = new GameObject("Icon");
        icon.transform.SetParent(new GameObject("HUD").transform);
        icon.SetActive(false);
        icon.AddComponent<UnityEngine.UI.Image>();
        // PulsateOnEnable is called while the icon is inactive, and the pulse shows once the
        // object is activated.
        icon.AddComponent<PulsateUI>().PulsateOnEnable();
        icon.SetActive(true);
        Host.StepSeconds(0.25f);
        // The pulse effect must be the parent's first child, behind the icon.
        Transform pulse = icon.transform.parent.GetChild(0);
        Assert.Equal("Pulse Effect", pulse.name);
        Assert.True(pulse.localScale.x > 1 && pulse.GetComponent<UnityEngine.UI.Image>().color.a < 1);
        icon.SetActive(false);
        Host.Step();
        // After the icon is disabled, the pulse object must be gone, leaving only the icon.
        Assert.Equal(1, icon.transform.parent.childCount);
    }

    [Fact]
    public void InvisiblePathShowsItsOwnMaterialCopiesInPulsesOnceTheStageStarts()
    {
        var invisible = new Material();
        GameObject stage = Mech.Stage(s => Mech.Add<InvisiblePathAnimator>(s, set: a => { a.gameObject.AddComponent<MeshRenderer>().sharedMaterial = invisible; a._invisibleMaterials = new[] { invisible }; a._aniDuration = 1; }));
        // The materials-applied step runs with a blank world and must swap the shared invisible
        // material for a copy.
        WorldLoader.OnMaterialsApplied(FirstScene.Blank(new WorldAssets()));
        Material copy = stage.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Assert.NotSame(invisible, copy);
        Mech.Player.transform.position = Vector3.one;
        Mech.Start(0.5f);
        // At 0.5 s of a 1 s animation, the copy's _OutsideAlphaFac must be 0.25.
        Assert.Equal(0.25f, copy.GetFloat("_OutsideAlphaFac"), 1);
        // The player's position (1, 1, 1) must be passed through with w 0.
        Assert.Equal(new Vector4(1, 1, 1, 0), copy.GetVector("_PlayerPosition"));
        Mech.Pause(stage);
        float alpha = copy.GetFloat("_OutsideAlphaFac");
        Host.StepSeconds(0.5f);
        Assert.Equal(alpha, copy.GetFloat("_OutsideAlphaFac"));
    }

    [Fact]
    public void AnimatedStagePlaysItsAnimatorFromTheStageStartUntilPaused()
    {
        // The animator sits beside AnimatedStage on one child.
        GameObject stage = Mech.Stage(s => Mech.Add<Animator>(s).gameObject.AddComponent<AnimatedStage>());
        var animator = stage.GetComponentInChildren<Animator>();
        Host.Step();
        // One frame after Stage, the animator must still be disabled because the stage has not
        // started.
        Assert.False(animator.enabled);
        Mech.Start(0.1f);
        Assert.True(animator.enabled);
        Mech.Pause(stage);
        // Pause disables it at once, with no step in between.
        Assert.False(animator.enabled);
    }

    [Fact]
    public void MachineryPlaysItsMoveSoundOnItsAnimationEvent()
    {
        var clip = new AudioClip();
        // The builder adds no AudioSource; one is expected after the animation event.
        GameObject stage = Mech.Stage(s => Mech.Add<Animator>(s).gameObject.AddComponent<Machinery>()._sfxMove = clip);
        stage.GetComponentInChildren<Machinery>().MachineryPlaySound();
        var audio = stage.GetComponentInChildren<AudioSource>();
        // The event must play the move clip at pitch 1.
        Assert.Equal((clip, 1f, true), (audio.clip, audio.pitch, audio.isPlaying));
    }
}

/// <summary>
/// Checks decorations that follow the camera, scroll materials, build chains or spawn effects,
/// several of them without starting the stage.
/// </summary>
public class DecorationTests
{
    [Fact]
    public void LookAtCameraFacesItsPlayersCamera()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<LookAtCamera>(s, "M"));
        // The camera is moved by hand because its controller is disabled.
        CameraController.GetCameraController(PlayerIndex.Any).transform.position = Vector3.right * 5;
        Host.Step();
        // A camera at x 5 seen from the origin means facing +x, which is a yaw of 90°.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), stage.transform.Find("M").rotation) < 0.1f);
    }

    [Fact]
    public void MoveWithCameraKeepsItsOffsetFromItsPlayersCamera()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<MoveWithCamera>(s, "M", set: m => m._offset = Vector3.up * 10));
        CameraController.GetCameraController(PlayerIndex.Any).transform.position = new Vector3(1, 2, 3);
        Host.Step();
        // The camera's (1, 2, 3) plus the offset of 10 on y gives (1, 12, 3), compared exactly.
        Assert.Equal(new Vector3(1, 12, 3), stage.transform.Find("M").position);
    }

    [Fact]
    public void UvScrollScrollsItsTextureEvenWhileTimeStands()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<UvScroll>(s).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material());
        Time.timeScale = 0;
        // Time is stopped, yet the texture offset must move one unit on x in 1 s. Near widens the
        // Vector2 offset to a Vector3.
        Host.StepSeconds(1);
        Mech.Near(Vector3.right, stage.GetComponentInChildren<MeshRenderer>().material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void CloudAnimatorScrollsItsCloudMaterial()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<CloudAnimator>(s, set: c => { c._cloudMat = new Material(); c._scrollSpeed = Vector2.up; }));
        // A scroll speed of one unit up per second gives an offset of (0, 1) after 1 s.
        Host.StepSeconds(1);
        Mech.Near(Vector3.up, stage.GetComponentInChildren<CloudAnimator>()._cloudMat.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void SeaweedGrowsAChainOfTwistedCopiesOfItsBase()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<Seaweed>(s, set: w => { w._size = 3; w._baseObject = Mech.Add<Transform>(w.gameObject, "Leaf").gameObject; }));
        Transform leaf = stage.GetComponentInChildren<Seaweed>()._baseObject.transform;
        // Each of the three copies must hang under the one before at local z 0.5, twisted 45°
        // about z.
        for (int i = 0; i < 3; i++)
        {
            leaf = leaf.GetChild(0);
            Assert.Equal(new Vector3(0, 0, 0.5f), leaf.localPosition);
            Assert.Equal(45, leaf.localRotation.eulerAngles.z, 2);
        }
        // The chain ends after three copies, matching _size.
        Assert.Equal(0, leaf.childCount);
    }

    [Fact]
    public void RotateAndResetTurnsAndStepsBackEachInterval()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<RotateAndReset>(s, "M", set: r => { r._angles = Vector3.up * 90; r._resetInterval = 1; }));
        // 0.25 s after the reset at 1 s, at 90° a second, the turn is 22.5°, within 3°.
        Host.StepSeconds(1.25f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 22.5f, 0), stage.transform.Find("M").rotation) < 3);
    }

    [Theory]
    [InlineData(true, 90)]
    [InlineData(false, 0)]
    public void RotateUITurnsOnItsChosenClock(bool unscaled, float angle)
    {
        GameObject stage = Mech.Stage(s => Mech.Add<RotateUI>(s, "M", set: r => { r._angle = 90; r._useUnscaledTime = unscaled; }));
        Transform icon = stage.transform.Find("M");
        icon.rotation = Quaternion.identity;
        // Time is stopped, so only the unscaled clock still runs.
        Time.timeScale = 0;
        Host.StepSeconds(1);
        // Unscaled, the icon must turn 90° in 1 s; on scaled time it must not move.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, angle), icon.rotation) < 1);
    }

    [Theory]
    [InlineData(TimedDeactivation.EndAction.Deactivate)]
    [InlineData(TimedDeactivation.EndAction.Destroy)]
    public void ParticlesPauseWithTheGameAndEndAfterTheirLifetime(TimedDeactivation.EndAction end)
    {
        GameObject stage = Mech.Stage(s => Mech.Add<PausableParticleSystem>(s, set: p => {
            // A lifetime of 0.5 s, ending either by deactivation or by destruction.
            p.gameObject.AddComponent<ParticleSystem>(); var life = p.gameObject.AddComponent<TimedDeactivation>(); life._lifeTime = 0.5f; life._endAction = end; }));
        var particles = stage.GetComponentInChildren<ParticleSystem>();
        particles.Play();
        // The game-wide pause flag is set directly on GameController._controller.
        GameController._controller._gameIsPaused = true;
        Host.StepSeconds(1);
        // Even after 1 s, twice the lifetime, the particles must be paused and the object still
        // active.
        Assert.True(particles.isPaused && particles.gameObject.activeSelf);
        GameController._controller._gameIsPaused = false;
        Host.StepSeconds(0.6f);
        Assert.True(particles.isPlaying);
        // Unity's ! is true only for a destroyed object, so it must hold exactly in the Destroy
        // case.
        Assert.Equal(end == TimedDeactivation.EndAction.Destroy, !particles);
        // The && stops on a destroyed object, so this single check covers both end actions.
        Assert.False(particles && particles.gameObject.activeSelf);
    }

    [Fact]
    public void FireworksSpawnerLaunchesPooledFireworksAroundTheViewWithASound()
    {
        var clip = new AudioClip();
        GameObject stage = Mech.Stage(s => Mech.Add<FireworksSpawner>(s, set: f => {
            f._fireworks = Host.Asset("Firework", p => p.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
            // A pool of 2, a delay pinned to 1 s and a radius pinned to 10.
            f._poolSize = 2; f._minDelay = f._maxDelay = 1; f._minRadius = f._maxRadius = 10; f._sfxFireworks = new[] { clip }; }));
        // Right after Stage, exactly one active firework must exist, 10 units from the origin,
        // with one of the sources playing the clip.
        ParticleSystem firework = stage.GetComponentsInChildren<ParticleSystem>().Single();
        Assert.Equal(10, firework.transform.position.magnitude, 3);
        Assert.Equal(clip, stage.GetComponentsInChildren<AudioSource>().Single(a => a.isPlaying).clip);
        Host.StepSeconds(1);
        // After one delay the second pooled firework is shown as well.
        Assert.Equal(2, stage.GetComponentsInChildren<ParticleSystem>().Length);
    }

    [Fact]
    public void SetPathNodesFromMeshGivesItsMoverTheMeshVerticesAsNodes()
    {
        // A two-vertex mesh whose points become the path.
        var mesh = new Mesh { vertices = new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) } };
        GameObject stage = Mech.Stage(s => Mech.Add<MoveAlongPath>(s, set: m => { var nodes = m.gameObject.AddComponent<SetPathNodesFromMesh>();
            // Output x takes x, output y takes z, and output z takes y mirrored, so (1, 2, 3)
            // becomes (1, 3, -2).
            nodes._mesh = mesh; nodes._axisOutput = new[] { Axis.X, Axis.Z, Axis.Y }; nodes._mirrorOutput = new[] { false, false, true }; }));
        var mover = stage.GetComponentInChildren<MoveAlongPath>();
        Assert.Equal(new[] { new Vector3(1, 3, -2), new Vector3(4, 6, -5) }, mover._nodes);
        // The mover must be placed on the last node, (4, 6, -5).
        Assert.Equal(new Vector3(4, 6, -5), mover.transform.position);
    }

    [Fact]
    public void PositionScalerDrawsItsMoversEndsTogether()
    {
        GameObject stage = Mech.Stage(s => Mech.Add<PositionScaler>(s, set: p => { p._factor = 0.25f; p.gameObject.AddComponent<MoveBackAndForth>()._endPosition = Vector3.right * 4; }));
        // FixPositions is called by hand, and the test reads its result directly.
        stage.GetComponentInChildren<PositionScaler>().FixPositions();
        var mover = stage.GetComponentInChildren<MoveBackAndForth>();
        // With the mover running from the origin to x 4, a factor of 0.25 moves each end a quarter
        // of the span of 4 inward, giving 1 and 3.
        Assert.Equal((Vector3.right, Vector3.right * 3), (mover._startPosition, mover._endPosition));
    }

    [Fact]
    public void FogColorSetterTintsItsMaterialWithItsWorldsFog()
    {
        var material = new Material();
        GameObject stage = Mech.Stage(s => Mech.Add<FogColorSetter>(s, set: f => { f._baseMaterial = material; f._world = new World { _fog = Color.red }; f.gameObject.AddComponent<MeshRenderer>().sharedMaterial = material; }));
        // The expected (2, 1, 1, 2) equals the fog's red (1, 0, 0, 1) plus (1, 1, 1, 1), channel
        // by channel.
        Assert.Equal(new Color(2, 1, 1, 2), stage.GetComponentInChildren<MeshRenderer>().sharedMaterial.GetColor("_Color"));
    }
}

/// <summary>
/// Checks a pong paddle against a ball moving toward or away from it.
/// </summary>
public class PongTests
{
    [Theory]
    [InlineData(1, 1)]
    [InlineData(-1, 0)]
    public void PongPaddleFollowsTheBallComingTowardsIt(float towards, float x)
    {
        // The paddle sits at z 3 and may move 1 unit. The ball starts at x 2 in a 10 by 10 area.
        GameObject stage = Mech.Stage(s => Mech.Body<PongPaddle>(s, "M", Vector3.forward * 3, p => { p._maxMoveDistance = 1;
            p._pongBall = Mech.Body<PongBall>(s, "Ball", Vector3.right * 2, b => { b._speed = Vector3.forward * towards; b._areaSize = Vector2.one * 10; }); }));
        Transform paddle = stage.transform.Find("M");
        Mech.Start(0.3f);
        Mech.Pause(stage);
        Mech.Holds(0.3f, paddle);
        Mech.Resume(stage);
        Host.StepSeconds(1);
        // A ball heading toward the paddle draws it to x 1, its limit, toward the ball's x of 2. A
        // ball moving away leaves it at x 0.
        Mech.Near(new Vector3(x, 0, 3), paddle.position);
    }
}

/// <summary>
/// Checks the retro game console: start by button, steering by the d-pad seesaw, enemy bursts, hits
/// and the end of the game.
/// </summary>
public class RetroGameTests
{
    /// <summary>
    /// The retro game's console on a stage: its controller with the screen canvas, the d-pad seesaw,
    /// the floor button at x 5, and on the gameplay screen the player sprite, its star and one enemy.
    /// Runs until the logo has shown and the game is running.
    /// </summary>
    static GameObject Running(float enemySpeed)
    {
        GameObject stage = Mech.Stage(s => Mech.Add<RetroGame.RetroGameController>(s, set: c => {
            // Two hearts and two stars end the game; the console halves turn in 1 s.
            c._maxHp = c._starsRequired = 2; c._rotDuration = 1;
            c._topConsole = Mech.Add<AudioSource>(s, "Top").transform; c._bottomConsole = Mech.Add<Transform>(s, "Bottom");
            c._gameCamera = Mech.Add<Camera>(s); c._screen = Mech.Add<MeshRenderer>(s, set: r => r.sharedMaterial = new Material());
            c._canvas = Mech.Add<Canvas>(s).gameObject;
            // Every screen part is a RectTransform tagged Gimmick, placed under the canvas unless
            // another parent is given.
            RectTransform Part(string name, GameObject parent = null) => Mech.Add<RectTransform>(parent ?? c._canvas, name, set: r => r.tag = "Gimmick");
            c._logo = Part("Logo").gameObject; c._youWin = Part("Win").gameObject; c._gameOver = Part("Over").gameObject; c._gameplay = Part("Gameplay").gameObject;
            c._hearts = Part("Hearts"); c._stars = Part("Stars"); c._starsCollected = Part("Collected");
            c._dpad = Mech.Add<Seesaw>(s, "Dpad", set: d => d._rotLerpSpeed = 50).gameObject;
            // The button is 5 units along x on the Button layer and points back to the controller.
            Mech.Add<BoxCollider>(s, "Button", Vector3.right * 5, b => { b.gameObject.layer = LayerMask.NameToLayer("Button"); b.gameObject.AddComponent<RetroGame.RetroGameButton>()._retroGame = c; });
            var sprite = Part("Sprite", c._gameplay).gameObject.AddComponent<RetroGame.RetroGamePlayer>();
            sprite._controller = c; sprite._dpad = c._dpad.AddComponent<RetroGame.RetroGameDpad>(); sprite._star = Part("Star", c._gameplay);
            sprite._star.gameObject.AddComponent<BoxCollider>();
            var enemy = Part("Enemy", c._gameplay).gameObject.AddComponent<RetroGame.RetroGameEnemy>();
            enemy._controller = c; enemy._speed = enemySpeed; enemy.gameObject.AddComponent<BoxCollider>(); }));
        // A 96 by 96 canvas puts the screen edge 48 units from its center; the enemy tests measure
        // positions against that.
        stage.GetComponentInChildren<Canvas>(true).GetComponent<RectTransform>().sizeDelta = Vector2.one * 96;
        // The player stands above the button, so the game starts without any message sent by hand.
        Mech.Player.transform.position = new Vector3(5, 1, 0);
        // 3.1 s covers the logo and the start.
        Host.StepSeconds(3.1f);
        return stage;
    }

    static (RetroGame.RetroGameController, RectTransform, RectTransform) Parts(GameObject stage) => (stage.GetComponentInChildren<RetroGame.RetroGameController>(),
        stage.GetComponentInChildren<RetroGame.RetroGamePlayer>().GetComponent<RectTransform>(), stage.GetComponentInChildren<RetroGame.RetroGameEnemy>().GetComponent<RectTransform>());

    [Fact]
    public void ButtonStartsTheGameAndTheDpadSteersThePlayer()
    {
        GameObject stage = Running(0);
        // The discard drops the enemy part.
        var (game, sprite, _) = Parts(stage);
        Assert.True(game.GameIsRunning && game._gameplay.activeInHierarchy && !game._logo.activeSelf);
        Vector2 start = sprite.anchoredPosition;
        // A hot spot to the right of the d-pad tilts it that way.
        game._dpad.GetComponent<Seesaw>().SetHotSpot(game._dpad.transform.position + Vector3.right);
        Host.StepSeconds(1);
        // In one second the sprite must move 16 units right, within 1.
        Mech.Near(start + Vector2.right * 16, sprite.anchoredPosition, 1);
        Mech.Pause(stage);
        Mech.Holds(0.5f, sprite);
    }

    /// <summary>
    /// The larger of |x| and |y|: the distance to the nearer edge of a square around the screen
    /// center.
    /// </summary>
    static float Edge(Vector2 at) => Mathf.Max(Mathf.Abs(at.x), Mathf.Abs(at.y));

    [Fact]
    public void EnemyCrossesInBurstsAndReentersFromAnEdgeOnceOut()
    {
        GameObject stage = Running(8);
        var (_, _, enemy) = Parts(stage);
        Vector2 start = enemy.anchoredPosition;
        // The enemy starts between 50 and 56, just outside the 48 edge.
        Assert.InRange(Edge(start), 50, 56);
        Host.StepSeconds(0.5f);
        // One burst of half a second carries it 64 units, compared with no decimals.
        Assert.Equal(64, (enemy.anchoredPosition - start).magnitude, 0);
        Mech.Pause(stage);
        Mech.Holds(0.5f, enemy);
        Mech.Resume(stage);
        Host.StepSeconds(0.45f);
        // After the pause, the enemy must be back at an edge, between 40 and 56.
        Assert.InRange(Edge(enemy.anchoredPosition), 40, 56);
        Host.StepSeconds(0.2f);
        // Out of play, it must then wait a full 1.5 s without moving.
        Mech.Holds(1.5f, enemy);
    }

    [Fact]
    public void HitCostsAHeartAndSendsTheEnemyBackIntoPlay()
    {
        GameObject stage = Running(1);
        var (game, sprite, enemy) = Parts(stage);
        Host.StepSeconds(1.5f);
        Vector2 stopped = enemy.anchoredPosition;
        // The hit is sent as a trigger from the enemy's collider onto the sprite.
        Host.Send(sprite.gameObject, "OnTriggerEnter", enemy.GetComponent<Collider>());
        // With two hearts, one hit leaves the hearts bar 8 wide and plays the console's sound.
        Assert.Equal((8f, true), (game._hearts.sizeDelta.x, game.AudioSource.isPlaying));
        // The hit must also move the enemy away from where it had stopped.
        Assert.NotEqual(stopped, enemy.anchoredPosition);
        Host.StepSeconds(4);
        Vector2 at = enemy.anchoredPosition;
        Host.StepSeconds(0.5f);
        // Four seconds later the enemy must be moving again.
        Assert.NotEqual(at, enemy.anchoredPosition);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GameEndsOnTheLastHeartOrStarAndTurnsAConsoleHalf(bool win)
    {
        GameObject stage = Running(0);
        var (game, sprite, enemy) = Parts(stage);
        // Two stars win, and two enemy hits lose, given the 2 set for each.
        Collider other = win ? sprite.GetComponent<RetroGame.RetroGamePlayer>()._star.GetComponent<Collider>() : enemy.GetComponent<Collider>();
        Host.Send(sprite.gameObject, "OnTriggerEnter", other);
        Host.Send(sprite.gameObject, "OnTriggerEnter", other);
        // The matching end screen shows and the game stops running.
        Assert.True((win ? game._youWin : game._gameOver).activeInHierarchy && !game.GameIsRunning);
        Host.StepSeconds(3.1f);
        Assert.False(game._canvas.activeSelf);
        // The Seesaw converts to bool, so a win must leave the d-pad with a live Seesaw and a loss
        // must leave none.
        Assert.Equal(win, game._dpad.GetComponent<Seesaw>());
        Transform half = win ? game._topConsole : game._bottomConsole;
        // A win turns the top half to 45° about x; a loss turns the bottom half to -90°.
        Assert.True(Quaternion.Angle(Quaternion.Euler(win ? 45 : -90, 0, 0), half.rotation) < 0.1f);
    }
}
