// The play scene of each ground (MYNetworkLobbyManager.mySceneNames) and the player prefabs the lobby spawns.
// World space: the ground's top at y 0, boards on three sides, the goal's mouth at z 14 (x -4..4, 2.5 high) with a net
// behind it, the ball on its kick spot at (0, 0.5, 2), the players' start points behind it. Goal triggers in the
// ball's path: GoalC (clears), then GoalL before the line and GoalR behind it, so a ball driven into the goal scores
// (CheckScore).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class Scenes
{
    const float GoalZ = 14;
    const int IgnoreRaycast = 2, GroundLayer = 8, BallLayer = 12;
    static GameObject playerPrefab, fakePlayerPrefab;

    static void BuildPlay()
    {
        // The full-screen touch panel first: the start's down/drag/up go to the first active pointer-down handler.
        Add<DontTouchTurn>(Make<CanvasBallController>("TouchPanel").gameObject);
        Make<ChangeFont>("ChangeFont");
        PlaySoundMeno menuSound = Make<PlaySoundMeno>("SoundManager");
        Add<AudioSource>(menuSound.gameObject);
        Add<MainMenoSoundManager>(menuSound.gameObject);
        if (menuSound.myAudioClasses == null) menuSound.myAudioClasses = Sounds(5, "Menu");
        Put(new GameObject("Zamin", typeof(BoxCollider)) { tag = "Zamin", layer = GroundLayer }, new Vector3(0, -0.5f, 0))
            .GetComponent<BoxCollider>().size = new Vector3(100, 1, 100);

        // The ball, on the kick spot.
        GameObject ball = Put(new GameObject("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(TrailRenderer),
            typeof(LineRenderer), typeof(NetworkIdentity)) { tag = "Ball", layer = BallLayer }, new Vector3(0, 0.5f, 2));
        ball.GetComponent<Rigidbody>().drag = 0.5f;
        ball.GetComponent<LineRenderer>().positionCount = 5;
        Sound(ball);
        Add<PushTheBall>(ball);
        Add<CheckScore>(ball);
        Add<CreateDust>(ball);
        Add<KatBegir>(ball);
        Add<Wind>(ball);
        Add<SetPosition>(ball);
        Add<BallDrag>(ball);

        // Where the shooter may not wait: around the ball (MoveAriaNotToMoveTo keeps it under the ball) and the goal.
        MeshRenderer ballArea = Area("BallArea", new Vector3(0, 0.1f, 2), new Vector3(13, 0.2f, 13));
        MeshRenderer goalArea = Area("GoalArea", new Vector3(0, 0.1f, GoalZ), new Vector3(12, 0.2f, 8));
        Add<MoveAriaNotToMoveTo>(ball).myAriaTrans = ballArea.transform;
        Make<MoveAfterShoot>("MoveAfterShoot").myMeshesNotToMoveTo = new[] { ballArea, goalArea };

        // The goal: GameParameter's own transform stands at it. Posts, bar and net are solid; the boards stand on the
        // sides and behind it; a ball leaving the bounds at the near end is moved back.
        GameParameter gp = Make<GameParameter>("GameParameter");
        Put(gp.gameObject, new Vector3(0, 0, GoalZ));
        Transform goalTarget = Put(new GameObject("GoalTarget"), new Vector3(0, 1, GoalZ)).transform;
        foreach (float x in new[] { -4.25f, 4.25f }) Post("GoalPost", new Vector3(x, 1.25f, GoalZ), new Vector3(0.5f, 2.5f, 0.5f));
        Post("GoalBar", new Vector3(0, 2.75f, GoalZ), new Vector3(9, 0.5f, 0.5f));
        Post("GoalNet", new Vector3(0, 1.5f, GoalZ + 2.75f), new Vector3(9.5f, 3, 0.5f));
        foreach (float x in new[] { -4.5f, 4.5f }) Post("GoalNet", new Vector3(x, 1.5f, GoalZ + 1.25f), new Vector3(0.5f, 3, 2.5f));
        foreach (float x in new[] { -30f, 30f }) Post("Board", new Vector3(x, 1, 8), new Vector3(1, 2, 48));
        Post("Board", new Vector3(0, 1, 32), new Vector3(61, 2, 1));
        string[] goalTags = { "GoalC", "GoalL", "GoalR" };
        float[] goalZ = { GoalZ - 2, GoalZ - 0.5f, GoalZ + 1 };
        for (int i = 0; i < 3; i++)
            Add<MYTag>(Box(goalTags[i], new Vector3(0, 1.25f, goalZ[i]), new Vector3(8, 2.5f, 1), true, IgnoreRaycast), i);

        // Reset zones (behind the goal line, with a visual; a pond that costs the ball) and the bounds; reset points.
        string[] zoneNames = { "BehindGoal", "Pond", "Bounds" };
        Vector3[] zoneAt = { new Vector3(0, 2, GoalZ + 9), new Vector3(-19, 1, -2), new Vector3(0, 5, 12.5f) };
        Vector3[] zoneSize = { new Vector3(60, 4, 18), new Vector3(6, 2, 8), new Vector3(70, 20, 55) };
        var zones = new ResetPosition[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject zone = Box(zoneNames[i], zoneAt[i], zoneSize[i], true, IgnoreRaycast);
            if (i == 0) Blank("Visual", zone.transform, false);
            zones[i] = Add<ResetPosition>(zone, i);
        }
        Make<ResetPositions>("ResetPositions").myResetPoints = Points(
            new Vector3(-5, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(5, 0.5f, 0), new Vector3(-8, 0.5f, 4), new Vector3(8, 0.5f, 4));
        MovePositions moves = Make<MovePositions>("MovePositions");
        moves.myLeftPositions = Points(new Vector3(-8, 0, -4), new Vector3(-10, 0, 0), new Vector3(-6, 0, -8));
        moves.myRightPositions = Points(new Vector3(8, 0, -4), new Vector3(10, 0, 0), new Vector3(6, 0, -8));
        foreach (float x in new[] { -3f, 3f }) Put(Make<NetworkStartPosition>("StartPosition").gameObject, new Vector3(x, 0, -6));

        // The camera behind the kick spot, looking at the goal; CameraMover follows the ball, CameraMover2 the shooter.
        GameObject cam = Put(new GameObject("Main Camera", typeof(Camera), typeof(NetworkIdentity)) { tag = "MainCamera" }, new Vector3(0, 7, -10));
        cam.transform.LookAt(goalTarget);
        CameraMover cam1 = Add<CameraMover>(cam);
        CameraMover2 cam2 = Add<CameraMover2>(cam);
        cam1.myGoalTrans = cam2.myGoalTrans = goalTarget;

        // The objects the game's code shows, moves and reads through GameParameter.
        GameObject pointer = new GameObject("AimPointer", typeof(MeshRenderer), typeof(LineRenderer));
        gp.myFromPointerGO = pointer;
        gp.myFromPointerLR = pointer.GetComponent<LineRenderer>();
        gp.myBallGO = ball;
        gp.myBallRB = ball.GetComponent<Rigidbody>();
        gp.myBallTrans = ball.transform;
        gp.myCameraGO = cam;
        gp.myCameraTrans = cam.transform;
        gp.myBallCam1Component = cam1;
        gp.myBallCam2Component = cam2;
        gp.myGoalTargetTrans = goalTarget;
        gp.myGrandpa = Put(new GameObject("Grandpa"), new Vector3(-6, 0, GoalZ - 3));
        Add<LookAtDoorbinGame>(gp.myGrandpa).myGrandpa = true;
        gp.myGrandpa.SetActive(false);
        gp.myExplodeGO = Make<ParticleSystem>("Explode").gameObject;
        Make<ParticleSystem>("Pieces", gp.myExplodeGO.transform).gameObject.AddComponent<MeshRenderer>();
        gp.myDustGO = Make<ParticleSystem>("Dust").gameObject;
        gp.myBanana = Blank("Banana", null, false);
        Blank("Peel", gp.myBanana.transform);
        gp.myMovToPositionGO = Blank("MoveMarker", null);
        gp.myParticleIn = Blank("ParticleIn", null, false);
        gp.myParticleOut = Blank("ParticleOut", null, false);
        gp.myWindImage = new GameObject("WindImage", typeof(RectTransform));
        gp.myWindImage.SetActive(false);
        gp.myEndPanel = Make<EndPanel>("EndPanel");
        gp.myEndPanel.myWinText = Make<Text>("WinText", gp.myEndPanel.transform);

        TurnBaseMultiPlayer turns = Make<TurnBaseMultiPlayer>("TurnBaseMultiPlayer");
        Sound(turns.gameObject);
        turns.mySetPositionSPs = new[] { ball.GetComponent<SetPosition>() };
        turns.myResetPositionRPs = zones;
        turns.myFakePlayer = FakePlayerPrefab();
        turns.myGamePanel = Blank("GamePanel", turns.transform);
        turns.myControlPanel = Blank("ControlPanel", turns.transform);
        turns.myCloudLeft = Blank("CloudLeft", turns.transform, false);
        turns.myCloudRight = Blank("CloudRight", turns.transform, false);

        Make<MYPowerManager>("MYPowerManager");
        Make<TutorialManager>("TutorialManager");
        Make<OpenDialog>("OpenDialog");
        Make<DialogSheklak>("DialogSheklak");
        Make<PauseMenuUi>("PauseMenuUi");
    }

    // The game player that the lobby spawns for each player, and the computer player's (TurnBaseMultiPlayer.myFakePlayer).
    public static GameObject GamePlayerPrefab()
    {
        if (!playerPrefab) playerPrefab = PlayerPrefab(false);
        return playerPrefab;
    }

    static GameObject FakePlayerPrefab()
    {
        if (!fakePlayerPrefab) fakePlayerPrefab = PlayerPrefab(true);
        return fakePlayerPrefab;
    }

    // Children in the order MYCharacter2 reads them: 0 the models (one per character, each with its Animator), 1 the
    // name, 2 the magnet.
    static GameObject PlayerPrefab(bool fake)
    {
        List<Component> scene = built.ToList();
        built.Clear();
        var go = new GameObject(fake ? "ComputerPlayer" : "Player") { tag = "Player" };
        using (EngineLoop.Building())
        {
            go.AddComponent<NetworkIdentity>();
            go.AddComponent<AudioSource>();
            CapsuleCollider body = go.AddComponent<CapsuleCollider>();
            body.center = new Vector3(0, 1, 0);
            body.radius = 0.4f;
            GameObject models = Blank("Models", go.transform);
            CharacterModels(models.transform);
            GameObject label = Blank("Name", go.transform);
            label.transform.localPosition = new Vector3(0, 2.5f, 0);
            GameObject magnet = Blank("Magnet", go.transform);
            magnet.AddComponent<SphereCollider>().isTrigger = true;
            Add<Magnet>(magnet);

            MYCharacter2 character = Add<MYCharacter2>(go);
            character.myIsFake = fake;
            character.myShowCharacter = Add<ShowCharacterGame>(models);
            character.myAnimator = models.GetComponentInChildren<Animator>();
            character.myNumText = label.AddComponent<Text>();
            character.myMagnet = magnet;
            Add<GoToPosition>(go);
            Add<PlayCharVoice>(go).myAudioChars = Enumerable.Range(0, Characters.myCharsInfo.Length)
                .Select(c => new MyCharAudioClass { myName = "Char" + c, myAudioClasses = Sounds(6, "Voice" + c + "_") }).ToArray();
            Add<LookAtDoorbinGame>(models);
            Add<LookAtDoorbinGame>(label).myName = true;
            foreach (Component c in built.ToList()) Fill(c, 0);
            EngineLoop.MakePrefab(go);
        }
        built.Clear();
        built.AddRange(scene);
        return go;
    }

    static GameObject Put(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }

    static GameObject Box(string name, Vector3 center, Vector3 size, bool trigger, int layer = 0)
    {
        GameObject go = Put(new GameObject(name) { layer = layer }, center);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    // A goal post, a side of the net or a board: solid, with the sound of the ball hitting it.
    static void Post(string name, Vector3 center, Vector3 size)
    {
        GameObject post = Box(name, center, size, false);
        Sound(post);
        Add<BallHit>(post);
    }

    static MeshRenderer Area(string name, Vector3 center, Vector3 size)
    {
        GameObject area = Box(name, center, size, true);
        area.tag = "NotToMove";
        return area.AddComponent<MeshRenderer>();
    }

    static Transform[] Points(params Vector3[] at) => at.Select(p => Put(new GameObject("Point"), p).transform).ToArray();

    static void Sound(GameObject go)
    {
        go.AddComponent<AudioSource>();
        Add<PlaySound>(go).myAudioClasses = Sounds(15, go.name);
    }

    // Blank sounds of a second each, one per class (there are no sound files).
    static MyAudioClass[] Sounds(int classes, string name) => Enumerable.Range(0, classes)
        .Select(i => new MyAudioClass { myName = name + i, myAudioClips = new[] { AudioClip.Create(name + i, 1) } }).ToArray();
}
