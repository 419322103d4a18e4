using ARKitAndARCoreCommon;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The collection: a 4×4 grid of the current section (figures, sound figures, toys), its tabs and the zoom view.</summary>
    static void Collection()
    {
        // FigureSceneController lays the grid out at x -0.84..0.84, y 4.65..2.1, z 0; the zoom comes to (0, 4.5, -5).
        Camera camera = Kit.MainCamera(new Vector3(0, 3.4f, -8));
        var scene = Kit.Add<FigureSceneController>(Kit.Obj("FigureSceneController"));
        scene._notExistFigurePrefab = new[] { Kit.Prefab("NotExistFigure"), Kit.Prefab("NotExistSoundFigure"), Kit.Prefab("NotExistToy") };
        scene._playButtonSprite = Kit.Sprite("play");
        scene._stopButtonSprite = Kit.Sprite("stop");
        FigureAnimationController zoom = ZoomView(out Transform ui, out Transform figure);
        scene._figureAnimationController = zoom;

        // A tap control over each cell of the grid, the section tabs (in PrizeSection order) and Back.
        for (int i = 0; i < 16; i++)
        {
            Vector3 p = camera.WorldToScreenPoint(new Vector3(-0.84f + i % 4 * 0.56f, 4.65f - i / 4 * 0.85f, 0));
            Button cell = Kit.Button("Cell" + i, ui, p.x, p.y, scene, "FigureTappedAtIndex", i);
            ((RectTransform)cell.transform).sizeDelta = new Vector2(110, 150);
        }
        scene._sectionTab = SectionTabs(ui);
        Kit.Button("BackButton", ui, 120, 1820, scene, "BackButtonTapped");

        // Sound figures: the play mode toggle and its fading canvas of play/stop buttons, placed under each figure by the script.
        scene._SoundFigureToggle = Kit.Toggle("SoundFigureToggle", ui, 900, 400, scene, "SoundFigureToggleTapped", true);
        scene._canvasForSoundFigure = Kit.Canvas("SoundFigure Canvas", ui, true);
        scene._playStopButtonObjects = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            Button button = Kit.Button("PlayStopButton" + i, scene._canvasForSoundFigure.transform, 0, 0, scene, "FigureTappedAtIndex", i);
            button.image.sprite = scene._playButtonSprite;
            scene._playStopButtonObjects[i] = Kit.Add<PlayStopButton>(button.gameObject).gameObject;
        }

        // The zoom view's own controls: AR for figures, play/stop and volume for sound figures, play for toys.
        scene._arButton = Kit.Button("ARButton", figure, 140, 300, zoom, "ARButtonTapped");
        Button playStop = Kit.Button("PlayStopToggle", figure, 540, 300, null, null);
        scene._playStopToggle = Kit.Add<ImageChangeToggle>(playStop.gameObject, t => { t._onImage = scene._stopButtonSprite; t._offImage = scene._playButtonSprite; });
        playStop.onClick.AddPersistentListener(scene._playStopToggle, "SelfTapped");
        playStop.onClick.AddPersistentListener(scene, "PlayStopButtonTapped");
        scene._soundVolSlider = Kit.Slider("VolumeSlider", figure, 540, 200, scene, "SoundVolSliderChanged");
        scene._toyPlayButton = Kit.Button("ToyPlayButton", figure, 540, 300, scene, "ToyPlayButtonTapped");
    }

    static void RoboScene()
    {
        Kit.MainCamera(new Vector3(0, 2.5f, -10));
        var robo = Kit.Add<RoboSceneController>(Kit.Obj("RoboSceneController"));
        robo._figureAnimationController = ZoomView(out Transform ui, out _);
        robo._figureAnimationController._isDestroyFigureWhenFinished = true;
        robo._robo = PartsModel("Robo", PrizeCounts[(int)PrizeSection.Robo], robo, "RoboPartTapped", out robo._parts);
        robo._dummyRobo = PartsModel("DummyRobo", PrizeCounts[(int)PrizeSection.Robo], null, null, out robo._dummyParts);
        SectionTabs(ui);
        Kit.Button("BackButton", ui, 120, 1820, robo, "BackButtonTapped");
        robo._ARButton = Kit.Button("ARButton", ui, 940, 1820, robo, "ARButtonTapped");
    }

    static void TRexScene()
    {
        Kit.MainCamera(new Vector3(0, 2.5f, -10));
        var trex = Kit.Add<TRexSceneController>(Kit.Obj("TRexSceneController"));
        trex._figureAnimationController = ZoomView(out Transform ui, out _);
        trex._figureAnimationController._isDestroyFigureWhenFinished = true;
        trex._TRex = PartsModel("TRex", PrizeCounts[(int)PrizeSection.TRex], trex, "TRexPartTapped", out trex._parts);
        trex._dummyTRex = PartsModel("DummyTRex", PrizeCounts[(int)PrizeSection.TRex], null, null, out trex._dummyParts);
        SectionTabs(ui);
        Kit.Button("BackButton", ui, 120, 1820, trex, "BackButtonTapped");
        trex._ARButton = Kit.Button("ARButton", ui, 940, 1820, trex, "ARButtonTapped");
    }

    /// <summary>The section tabs, in PrizeSection order, each tapped with its section's number.</summary>
    static SectionTabController SectionTabs(Transform ui)
    {
        var tabs = Kit.Add<SectionTabController>(Kit.Obj("SectionTabController"));
        string[] sections = { "Figure1", "Figure2", "SoundFigure", "Robo", "TRex", "Toy" };
        tabs._buttons = new Button[sections.Length];
        for (int i = 0; i < sections.Length; i++)
            tabs._buttons[i] = Kit.Button(sections[i] + "Tab", ui, 90 + 180 * i, 1650, tabs, "TabButtonTapped", i);
        return tabs;
    }

    /// <summary>AR for one prize (PrizeManager._targetPrizeID), with the first-run hint.</summary>
    static void ARScene()
    {
        GameObject camera = ARCamera();
        var ar = Kit.Add<ARSceneController>(Kit.Obj("ARSceneController"));
        ar._prizePrefabs = new GameObject[PrizeManager.NUM_OF_SECTION * PrizeManager.NUM_OF_PRIZE_IN_SECTION];
        for (int i = 0; i < ar._prizePrefabs.Length; i++) ar._prizePrefabs[i] = Kit.Prefab("AR Prize " + "ABCDEF"[i / 16] + i % 16);
        Kit.Add<ARCoreController>(Kit.Obj("ARCoreController", ar.transform));
        ar._canvas = Kit.Canvas("AR Canvas");
        ar._descriptionPanelObject = Kit.Image("DescriptionPanel", ar._canvas.transform, 540, 1400, "panel", 900, 300).gameObject;
        var hint = Kit.Label("HintText", ar._descriptionPanelObject.transform, 0, 0, "Point the camera at the floor and tap it to place the figure.");
        Kit.Add<LocalizableTextMeshPro>(hint.gameObject, l => l._japaneseString = "カメラを床に向けて、タップしてフィギュアを置いてください。");
        Kit.Button("BackButton", ar._canvas.transform, 120, 1820, ar, "BackButtonTapped");
        Kit.Add<ARCoreChecker>(Kit.Obj("ARCoreChecker"));
        Kit.Add<FollowGround>(Kit.Model("Ground"), f => f._targetObject = camera);
    }

    /// <summary>No script of the game runs this scene beyond the AR check and the plane that places the whole robot.</summary>
    static void RoboARScene()
    {
        ARCamera();
        Kit.Add<ARCoreController>(Kit.Obj("ARCoreController"), c => c.AndyAndroidPrefab = Kit.Prefab("AR Robo"));
        Kit.Add<ARCoreChecker>(Kit.Obj("ARCoreChecker"));
    }

    static void TRexARScene()
    {
        ARCamera();
        var trex = Kit.Add<TRexARSceneController>(Kit.Obj("TRexARSceneController"));
        trex._trexPrefab = Kit.Prefab("AR TRex");
        Kit.Add<ARCoreController>(Kit.Obj("ARCoreController", trex.transform));
        trex._canvas = Kit.Canvas("AR Canvas");
        Kit.Button("BackButton", trex._canvas.transform, 120, 1820, trex, "BackButtonTapped");
        Kit.Add<ARCoreChecker>(Kit.Obj("ARCoreChecker"));
    }

    /// <summary>The device camera, held at chest height and tilted down, so a tap below the top of the screen meets the floor (y = 0).</summary>
    static GameObject ARCamera() => Kit.MainCamera(new Vector3(0, 1.2f, 0), new Vector3(20, 0, 0)).gameObject;

    /// <summary>
    /// The zoom view: the UI canvas it fades out, a background and the figure's canvas (name, stock,
    /// description, Close, the drag area), each with the CanvasGroup the controller fades.
    /// </summary>
    static FigureAnimationController ZoomView(out Transform ui, out Transform figure)
    {
        var zoom = Kit.Add<FigureAnimationController>(Kit.Obj("FigureAnimationController"));
        zoom._canvasForUI = Kit.Canvas("UI Canvas").gameObject;
        zoom._canvasForBG = Kit.Canvas("BG Canvas").gameObject;
        Kit.Image("Background", zoom._canvasForBG.transform, 540, 960, "zoom_background", 1080, 1920);
        zoom._canvasForFigure = Kit.Canvas("Figure Canvas").gameObject;
        foreach (GameObject canvas in new[] { zoom._canvasForUI, zoom._canvasForBG, zoom._canvasForFigure }) Kit.Add<CanvasGroup>(canvas);
        figure = zoom._canvasForFigure.transform;
        Kit.Hold("FigureArea", figure, 540, 1200, zoom, "FigureAreaTouchDown", null, "FigureAreaTouchUp", 1080, 1000);
        zoom._nameLabel = Kit.Label("NameLabel", figure, 540, 620);
        zoom._stockLabel = Kit.Label("StockLabel", figure, 540, 540);
        zoom._descriptionLabel = Kit.Label("DescriptionLabel", figure, 540, 440);
        Kit.Button("CloseButton", figure, 940, 1820, zoom, "CloseButtonTapped");
        zoom._canvasForBG.SetActive(false);
        zoom._canvasForFigure.SetActive(false);
        ui = zoom._canvasForUI.transform;
        return zoom;
    }

    /// <summary>
    /// A model of one stacked part per prize of its section, each touched to call target.method(index)
    /// (an active part only: one not won is hidden); without a target, the dummy of blank placeholders.
    /// </summary>
    static GameObject PartsModel(string name, int count, MonoBehaviour target, string method, out GameObject[] parts)
    {
        GameObject model = Kit.Model(name);
        parts = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            parts[i] = Kit.Model(name + "Part" + i, model.transform, new Vector3(0, 0.5f + 0.6f * i, 0), target != null ? 0.5f : 0f);
            if (target != null) Kit.Add<EventTrigger>(parts[i], t => t.pointerUp.AddPersistentListener(target, method, i));
        }
        return model;
    }
}
