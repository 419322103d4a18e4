/*
 * Builds the capsule-toy machine scene in code. Managers first creates the prize, collection, ad,
 * sound and fade managers. MainScene then makes the camera, the machine with its handle, coin
 * slot, dish and three capsule prefabs, and the title, gacha, figure and debug canvases.
 * GachaSceneController is the hub that receives the camera, canvases, coin unit and buttons, while
 * GachaController and CoinUnit get references back to it. Managers fills PrizeManager's prefab
 * table from PrizeCounts and routes SoundManager's sixteen sources into one mixer group.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Prizes that have a model, per section (Figure1, Figure2, SoundFigure, Robo, TRex, Toy), packed from each section's start.</summary>
    public static readonly int[] PrizeCounts = { 6, 6, 4, 6, 6, 4 };

    /// <summary>The camera's title view (GachaSceneController.BackButtonTapped moves it back there).</summary>
    public static readonly Vector3 TitleView = new Vector3(0, 3.64f, -15.69f);

    static void MainScene()
    {
        Managers();
        GameObject camera = Kit.MainCamera(TitleView).gameObject;

        // The machine, its handle and the slot a dragged coin is dropped on.
        GameObject gacha = Kit.Model("Gacha");
        var gachaController = Kit.Add<GachaController>(gacha);
        GameObject handle = Kit.Model("Handle", null, new Vector3(0.6f, 0.8f, -1.5f));
        // HandleCollider copies the handle's world position but is parented to the machine, while
        // the Handle model itself is made with no parent.
        GameObject handleCollider = Kit.Model("HandleCollider", gacha.transform, handle.transform.position, 0.6f);
        GameObject coinInsertCollider = Kit.Model("CoinInsertCollider", gacha.transform, new Vector3(0, 1.2f, -1.5f), 0.5f);
        // The coin slot starts inactive; CoinUnit receives it further down as _coinInsertCollider.
        coinInsertCollider.SetActive(false);
        GameObject dish = Kit.Model("Dish", gacha.transform, new Vector3(1.48f, 0.5f, -2.79f));
        // The dish gets a 1 x 0.2 x 1 box, an AudioSource and a Dish script, and the Dish
        // component is what GachaController stores.
        Kit.Add<BoxCollider>(dish, c => c.size = new Vector3(1, 0.2f, 1));
        Kit.Add<AudioSource>(dish);
        gachaController._dishCollider = Kit.Add<Dish>(dish);
        gachaController._handleCollider = handleCollider;
        gachaController._inserCoinSound = Kit.Sound("CoinSound", gacha.transform);
        gachaController._gachaSounds = new[] { Kit.Sound("HandleSound1", gacha.transform), Kit.Sound("HandleSound2", gacha.transform) };
        // The array size and the loop bound must both stay 3. Each capsule prefab gets a
        // BoxCollider and a Rigidbody.
        gachaController._capslePrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
            gachaController._capslePrefabs[i] = Kit.Prefab("Capsule" + (i + 1), c =>
            {
                Kit.Add<BoxCollider>(c);
                Kit.Add<Rigidbody>(c);
            });

        // Title.
        var scene = Kit.Add<GachaSceneController>(Kit.Obj("GachaSceneController"));
        Canvas title = Kit.Canvas("Title Canvas", null, true);
        var titleText = Kit.Label("TitleText", title.transform, 540, 1500, "Capsule Toy Collection");
        Kit.Add<LocalizableTextMeshPro>(titleText.gameObject, l => l._japaneseString = "カプセルトイ コレクション");
        // Handler names such as GachaButtonTapped are strings, so the compiler does not check them
        // against GachaSceneController.
        scene._gachaButton = Kit.Button("GachaButton", title.transform, 540, 800, scene, "GachaButtonTapped");
        scene._collectionButton = Kit.Button("CollectionButton", title.transform, 540, 650, scene, "CollectionButtonTapped");
        Kit.Button("InfoButton", title.transform, 940, 1820, scene, "InfoButtonTapped");

        // Gacha view with the coin unit.
        Canvas gachaCanvas = Kit.Canvas("Gacha Canvas", null, true);
        scene._backButton = Kit.Button("BackButton", gachaCanvas.transform, 120, 1820, scene, "BackButtonTapped");
        // The coin unit is 250 x 80 on the gacha canvas, and it gets the scene controller so it
        // can report back to it.
        var coinUnit = Kit.Add<CoinUnit>(Kit.Ui("CoinUnit", gachaCanvas.transform, 540, 200, 250, 80));
        coinUnit._sceneController = scene;
        coinUnit._coinSprites = new Coin[5];
        for (int i = 0; i < 5; i++)
        {
            // Coin i sits at x -98 + 50i, so the five 50-wide coins run from -98 to 102 and touch
            // edge to edge. For example, Coin3 is at x 2.
            Image coin = Kit.Image("Coin" + (i + 1), coinUnit.transform, -98 + 50 * i, 0, "coin", 50, 50);
            coinUnit._coinSprites[i] = Kit.Add<Coin>(coin.gameObject);
        }
        // The dragged coin is a separate image that starts at the unit's centre, apart from the
        // five row coins.
        coinUnit._coinForDragg = Kit.Image("DraggedCoin", coinUnit.transform, 0, 0, "coin", 50, 50);
        coinUnit._coinInsertCollider = coinInsertCollider;
        // The timer is the same 50 x 50 size as a coin, with its progress image and label stacked
        // at its centre.
        var timer = Kit.Add<CoinTimer>(Kit.Ui("CoinTimer", coinUnit.transform, 0, 0, 50, 50));
        timer._progressImage = Kit.Image("TimerProgress", timer.transform, 0, 0, "timer", 50, 50);
        timer._timerLabel = Kit.Label("TimerLabel", timer.transform, 0, 0);
        coinUnit._coinTimer = timer;
        coinUnit._tapHereLabel = Kit.Label("TapHere", coinUnit.transform, 0, 60, "tap here");
        Kit.Add<LocalizableTextMeshPro>(coinUnit._tapHereLabel.gameObject, l => l._japaneseString = "ここをタップ");
        // The gacha canvas and the figure canvas start switched off here; the title canvas and the
        // debug canvas are left on.
        gachaCanvas.gameObject.SetActive(false);

        // The prize on show.
        Canvas figureCanvas = Kit.Canvas("Figure Canvas");
        // The figure area covers 1080 x 900 and calls FigureAreaTouchDown and FigureAreaTouchUp
        // with no arguments.
        Kit.Hold("FigureArea", figureCanvas.transform, 540, 1000, scene, "FigureAreaTouchDown", null, "FigureAreaTouchUp", 1080, 900);
        scene._figureText = Kit.Label("PrizeText", figureCanvas.transform, 540, 1600);
        scene._newIcon = Kit.Image("NewMark", figureCanvas.transform, 860, 1700, "new").gameObject;
        scene._okButton = Kit.Button("OKButton", figureCanvas.transform, 540, 300, scene, "OKButtonTapped");
        figureCanvas.gameObject.SetActive(false);

        // These links are set only after every canvas and the coin unit exist, because each field
        // needs the finished object.
        scene._mainCamera = camera;
        scene._cameraTransform = camera.transform;
        scene._coinUnit = coinUnit;
        scene._canvasForTitle = title;
        scene._canvasForGacha = gachaCanvas;
        scene._canvasForFigure = figureCanvas;
        gachaController._sceneController = scene;

        // Debug panel.
        var debug = Kit.Add<DebugController>(Kit.Obj("DebugController"));
        Kit.Button("DebugButton", title.transform, 140, 1820, debug, "DebugButtonTapped");
        debug._canvasForDebug = Kit.Canvas("Debug Canvas");
        debug._tableViewContentObject = Kit.Ui("Content", debug._canvasForDebug.transform, 540, 1000, 1000, 1400);
        // Each debug cell's toggle calls ToggleChanged on that cell's own DebugTableViewCell, not
        // on the DebugController.
        debug._debugTableViewPrefab = Kit.Prefab("DebugCell", cell =>
        {
            var c = Kit.Add<DebugTableViewCell>(cell);
            c._toggle = Kit.Toggle("Toggle", cell.transform, 0, 0, c, "ToggleChanged");
            c._label = Kit.Add<Text>(Kit.Ui("Label", cell.transform, 300, 0));
        }, ui: true);
        Transform panel = debug._canvasForDebug.transform;
        // The four debug buttons sit on one row at y 150, spaced 220 apart.
        Kit.Button("CompleteButton", panel, 200, 150, debug, "Debug_CompButtonTapped");
        Kit.Button("ResetButton", panel, 420, 150, debug, "Debug_ResetButtonTapped");
        Kit.Button("RandomButton", panel, 640, 150, debug, "Debug_RandomButtonTapped");
        Kit.Button("CloseButton", panel, 860, 150, debug, "Debug_CloseButtonTapped");
    }

    /// <summary>The managers, each on its own object; their scripts keep them across scene loads.</summary>
    static void Managers()
    {
        var prizes = Kit.Add<PrizeManager>(Kit.Obj("PrizeManager"));
        // Slots the loop below never fills stay null.
        prizes._figurePrefabs = new GameObject[PrizeManager.NUM_OF_SECTION * PrizeManager.NUM_OF_PRIZE_IN_SECTION];
        // There is one letter per section, so keys and PrizeCounts must stay the same length; a
        // seventh count would index past "F" and throw.
        string keys = "ABCDEF";
        for (int section = 0; section < PrizeCounts.Length; section++)
            for (int i = 0; i < PrizeCounts[section]; i++)
                prizes._figurePrefabs[section * 16 + i] = Kit.Prefab("Prize " + keys[section] + i);

        Kit.Add<CollectionManager>(Kit.Obj("CollectionManager"));
        Kit.Add<AdManager>(Kit.Obj("AdManager"));

        var sound = Kit.Add<SoundManager>(Kit.Obj("SoundManager"));
        var group = new AudioMixerGroup { name = "SoundFigure", audioMixer = new AudioMixer { name = "Master" } };
        // _masterMixier is private and is set by reflection. If the field is renamed, GetField
        // returns null and the SetValue call throws a NullReferenceException.
        typeof(SoundManager).GetField("_masterMixier", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sound, group.audioMixer);
        sound._soundFigureMixierGroup = group;
        // There are 16 sources, and every one of them outputs to the same SoundFigure group of the
        // Master mixer.
        sound._soundFigureAudioSources = new AudioSource[16];
        for (int i = 0; i < 16; i++)
        {
            sound._soundFigureAudioSources[i] = Kit.Sound("SoundFigure" + i, sound.transform, true);
            sound._soundFigureAudioSources[i].outputAudioMixerGroup = group;
        }

        Kit.Add<FadeManager>(Kit.Obj("FadeManager"));
    }
}
