/*
 * Builds four small scenes in code, each from a camera, one controller object, models and a canvas
 * whose buttons name controller methods by string. BerryRacer gives its GameController the road,
 * object generator, car, meter, labels and sounds, and leaves the car, its effects and the camera
 * blur off at the start. WhoopeeTimer pairs three digit renderers with six anchors and six buttons
 * by index. PocketBellScene wires a hold button to press and release handlers, and TestScene gives
 * two BB shooters one shared prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using BerryRacer;

public static partial class Scenes
{
    /// <summary>Three lanes seen from behind the car; the road and the objects scroll toward the camera.</summary>
    static void BerryRacer()
    {
        Camera camera = Kit.MainCamera(new Vector3(0, 4, -15), new Vector3(12, 0, 0));
        // The blur starts disabled and is handed to the meter below as _cameraBlur.
        Blur blur = Kit.Add<Blur>(camera.gameObject, b => b.enabled = false);
        var game = Kit.Add<GameController>(Kit.Obj("GameController"));

        // Five road pieces of 20 units tile the 100 units the controller wraps them over.
        var road = Kit.Add<RoadController>(Kit.Obj("Road"));
        road._roads = new GameObject[5];
        // Piece i sits at z 20i, so the five pieces start at 0, 20, 40, 60 and 80. Changing the
        // count or the spacing changes the length they tile.
        for (int i = 0; i < 5; i++) road._roads[i] = Kit.Model("RoadPiece" + (i + 1), road.transform, new Vector3(0, -0.2f, 20 * i));

        var generator = Kit.Add<ObjectGenerator>(Kit.Obj("ObjectGenerator"));
        generator._blueBerryPrefab = Kit.Prefab("BlueBerry", b =>
        {
            // Berries and bombs differ only in their model and tag, and both use trigger spheres.
            b.tag = "BlueBerry";
            Kit.Add<SphereCollider>(b, c => c.isTrigger = true);
        });
        generator._bombPrefab = Kit.Prefab("Bomb", b =>
        {
            b.tag = "Bomb";
            Kit.Add<SphereCollider>(b, c => c.isTrigger = true);
        });

        // The car is shown when a run starts.
        GameObject carObject = Kit.Model("Car", null, new Vector3(0, -0.108f, -5.55f));
        // The center of 0.5 and height of 1 make the box span from the car's origin up to 1 above
        // it.
        Kit.Add<BoxCollider>(carObject, c => { c.size = new Vector3(1.6f, 1, 3); c.center = new Vector3(0, 0.5f, 0); });
        // The kinematic Rigidbody gives the car's trigger contacts a rigidbody while gravity and
        // collisions do not move it.
        Kit.Add<Rigidbody>(carObject, r => { r.isKinematic = true; r.useGravity = false; });
        var car = Kit.Add<CarController>(carObject);
        // The explosion and the flame are child models of the car and are switched off right after
        // they are made.
        car._explosionObject = Kit.Model("Explosion", carObject.transform);
        car._flameObject = Kit.Model("Flame", carObject.transform);
        car._explosionObject.SetActive(false);
        car._flameObject.SetActive(false);
        car._engineSound = Kit.Sound("EngineSound", carObject.transform, true);
        // The car's _moveSpeed of 10 is a separate value from the game's _defaultSpeed of 21.
        car._moveSpeed = 10f;
        car._gameController = game;
        carObject.SetActive(false);

        Canvas canvas = Kit.Canvas("Canvas");
        Transform ui = canvas.transform;
        var meter = Kit.Add<Meter>(Kit.Image("Meter", ui, 100, 1000, "meter", 60, 300).gameObject);
        // On the 300-tall meter, the top edge is at y 150, so the pointer starts 25 below it.
        meter._pointerTransform = (RectTransform)Kit.Image("Pointer", meter.transform, 0, 125, "pointer", 80, 20).transform;
        meter._cameraBlur = blur;

        game._titleLogoObject = Kit.Image("TitleLogo", ui, 540, 1400, "berry_racer_logo", 800, 300).gameObject;
        game._gameOverObject = Kit.Image("GameOver", ui, 540, 1200, "game_over", 800, 200).gameObject;
        game._gameOverObject.SetActive(false);
        game._startButton = Kit.Button("StartButton", ui, 540, 700, game, "StartButtonTapped");
        // The start and try-again buttons sit at the same point and both call StartButtonTapped.
        game._trayAgainButton = Kit.Button("TryAgainButton", ui, 540, 700, game, "StartButtonTapped");
        game._quitButton = Kit.Button("QuitButton", ui, 540, 500, game, "QuitButtonTapped");
        // The steering buttons call MoveLeft and MoveRight on the CarController, not on the
        // GameController.
        game._moveLeftButton = Kit.Button("LeftButton", ui, 200, 200, car, "MoveLeft");
        game._moveRightButton = Kit.Button("RightButton", ui, 880, 200, car, "MoveRight");
        game._scoreLabel = Kit.Label("ScoreLabel", ui, 300, 1820, "0m");
        game._highScoreLabel = Kit.Label("BestLabel", ui, 800, 1820, "0m");

        game._roadController = road;
        game._objectGenerator = generator;
        game._meter = meter;
        game._carController = car;
        game._defaultSpeed = 21f;
        game._bgm = Kit.Sound("BGM", game.transform, true);
        game._berryGetSound = Kit.Sound("BerrySound", game.transform);
    }

    /// <summary>Three digits in the world with up and down buttons placed over their anchors.</summary>
    static void WhoopeeTimer()
    {
        Kit.MainCamera(new Vector3(0, 0, -10));
        var timer = Kit.Add<WhoopeeTimerSceneController>(Kit.Obj("WhoopeeTimerSceneController"));
        timer._digitSprites = new Sprite[10];
        for (int i = 0; i < 10; i++) timer._digitSprites[i] = Kit.Sprite("digit" + i);
        timer._digitRenderers = new SpriteRenderer[3];
        timer._buttonPosDamyObjects = new GameObject[6];
        timer._buttons = new Button[6];

        Canvas idle = Kit.Canvas("Idle Canvas", null, true);
        GameObject body = Kit.Model("Timer");
        for (int i = 0; i < 3; i++)
        {
            // Digit i is at x -1.5 + 1.5i, which gives -1.5, 0 and 1.5.
            float x = -1.5f + 1.5f * i;
            timer._digitRenderers[i] = Kit.Add<SpriteRenderer>(Kit.Obj("Digit" + i, body.transform, new Vector3(x, 0, 0)));
            timer._buttonPosDamyObjects[i] = Kit.Obj("UpAnchor" + i, body.transform, new Vector3(x, 1.6f, 0));
            timer._buttonPosDamyObjects[i + 3] = Kit.Obj("DownAnchor" + i, body.transform, new Vector3(x, -1.6f, 0));
            // Index i is for up and i+3 is for down, in both _buttons and _buttonPosDamyObjects,
            // so each button shares its index with its anchor. For example, DownButton2 is slot 5,
            // whose anchor is at (1.5, -1.6). All buttons start at 0, 0 on the canvas, and both
            // buttons of a digit carry the same i.
            timer._buttons[i] = Kit.Button("UpButton" + i, idle.transform, 0, 0, timer, "UpButtonTapped", i);
            timer._buttons[i + 3] = Kit.Button("DownButton" + i, idle.transform, 0, 0, timer, "DownButtonTapped", i);
        }
        timer._pooSound = Kit.Sound("PooSound", body.transform);
        Kit.Button("StartButton", idle.transform, 540, 400, timer, "StartButtonTapped");
        Kit.Button("QuitButton", idle.transform, 120, 1820, timer, "QuitButtonTapped");

        Canvas working = Kit.Canvas("Working Canvas", null, true);
        Kit.Button("StopButton", working.transform, 540, 400, timer, "SopButtonTapped");
        // The working canvas starts hidden; only the idle canvas is on at the start.
        working.gameObject.SetActive(false);

        timer._canvasForIdle = idle;
        timer._canvasForWorking = working;
    }

    /// <summary>The pager whose handle turns while the bell button is held.</summary>
    static void PocketBellScene()
    {
        Kit.MainCamera(new Vector3(0, 1, -6));
        var bell = Kit.Add<PocketBellSceneController>(Kit.Obj("PocketBellSceneController"));
        GameObject pager = Kit.Model("PocketBell");
        // The handle is a child of the pager at (0.8, 1, 0), so it moves with the pager.
        bell._handleObject = Kit.Model("Handle", pager.transform, new Vector3(0.8f, 1, 0));
        bell._pushAuio = Kit.Sound("PushSound", pager.transform);
        bell._releasehAuio = Kit.Sound("ReleaseSound", pager.transform);

        Canvas canvas = Kit.Canvas("Canvas");
        // Pushed and Released take no arguments, so null is passed for the press arguments.
        Kit.Hold("BellButton", canvas.transform, 540, 400, bell, "Pushed", null, "Released", 300, 300);
        Kit.Button("QuitButton", canvas.transform, 120, 1820, bell, "QuitButtonTapped");
    }

    /// <summary>The robot between two BB shooters aimed past it.</summary>
    static void TestScene()
    {
        Kit.MainCamera(new Vector3(0, 1, -5));
        var test = Kit.Add<TestSceneController>(Kit.Obj("TestSceneController"));
        test._robo = Kit.Add<RoboController>(Kit.Model("Robo"));
        // Both shooters use this one BB prefab, a Rigidbody with a sphere of radius 0.03.
        GameObject bb = Kit.Prefab("BB", b =>
        {
            Kit.Add<SphereCollider>(b, c => c.radius = 0.03f);
            Kit.Add<Rigidbody>(b);
        });
        // The shooters stand 0.5 to either side of the centre, 2 in front of the robot, and both
        // use speed 10.
        test._leftShooter = Kit.Add<BBShooter>(Kit.Obj("LeftShooter", null, new Vector3(-0.5f, 0.1f, -2)), s => { s._bbPrefab = bb; s._speed = 10f; });
        test._rightShooter = Kit.Add<BBShooter>(Kit.Obj("RightShooter", null, new Vector3(0.5f, 0.1f, -2)), s => { s._bbPrefab = bb; s._speed = 10f; });

        Canvas canvas = Kit.Canvas("Canvas");
        Kit.Button("FireButton", canvas.transform, 540, 300, test, "Fire");
    }
}
