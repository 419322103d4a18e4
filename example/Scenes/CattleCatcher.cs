/*
 * Builds the cattle-catching AR scene in code. CattleCatcherScene makes a GameController, hangs an
 * ARCoreController under it and fills the controller's fields with prefabs, canvas widgets and a
 * ControlPanel. The other static methods build those prefabs: UfoPrefab calls ArmModel and
 * ArrowModel, ArmModel calls ArmPart twice, and CattlePrefab calls CattlePart once per body part.
 * Every link between objects is a field assignment made here. Button handlers are named by string,
 * so the compiler does not check them against the controllers' methods.
 */
using System.Linq;
using ARKitAndARCoreCommon;
using CattleCatcher;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The AR cattle game: the first tap on the ground places the fence, then the UFO and a cow
    /// come from their prefabs; the hold buttons steer the UFO along X, Z and its arms' turn.
    /// </summary>
    static void CattleCatcherScene()
    {
        Kit.MainCamera(new Vector3(0, 5, -16), new Vector3(10, 0, 0));

        // GameController is the hub of the scene: the prefabs, canvas, labels, replay button,
        // description panel and control panel below all end up in its fields.
        var game = Kit.Add<GameController>(Kit.Obj("GameController"));
        // No AndyAndroidPrefab is given to this ARCoreController, so in its Update the first
        // ground tap instantiates nothing and only runs the callbacks registered through
        // AppendObjectDetectedCallBack, and it does so only once.
        Kit.Add<ARCoreController>(Kit.Obj("ARCore Device", game.transform));

        game._fencePrefab = Kit.Prefab("Fence", fence =>
        {
            Kit.Add<Fence>(fence);
            // The trigger fills the inside of the fence: a cow in it is fully inside.
            Kit.Add<BoxCollider>(fence, c => { c.isTrigger = true; c.center = new Vector3(0, 0.3f, 0); c.size = new Vector3(2, 0.6f, 2); });
            Kit.Model("FenceModel", fence.transform);
        });
        game._ufoPrefab = Kit.Prefab("UFO", UfoPrefab);
        game._cattlePrefab = Kit.Prefab("Cattle", CattlePrefab);
        game._groundMakerPrefab = Kit.Prefab("GroundMarker", marker =>
        {
            // A SpriteRenderer draws in its local XY plane, so turning the marker 90 degrees about
            // X lays the shadow sprite flat on the ground.
            marker.transform.rotation = Quaternion.Euler(90, 0, 0);
            Kit.Add<SpriteRenderer>(marker, r => r.sprite = Kit.Sprite("shadow"));
            Kit.Add<GroundMarker>(marker);
        });

        Canvas canvas = Kit.Canvas("Canvas");
        game._canvas = canvas;
        game._scoreLabel = Kit.Label("ScoreLabel", canvas.transform, 300, 1820);
        Kit.Button("QuitButton", canvas.transform, 940, 1820, game, "QuitButtonTapped");
        // The replay button and the description panel below share the centre point (540, 1100).
        game._replayButton = Kit.Button("ReplayButton", canvas.transform, 540, 1100, game, "PlayAgainButtonTapped");

        Image description = Kit.Image("DescriptionPanel", canvas.transform, 540, 1100, "description", 900, 500);
        var text = Kit.Label("DescriptionText", description.transform, 0, 0,
            "Tap the ground to put the fence. Move the UFO with the buttons, catch a cow and bring it into the fence!");
        // The English sentence is the label's own text; the localizer component only carries the
        // Japanese one.
        Kit.Add<LocalizableTextMeshPro>(text.gameObject, l => l._japaneseString = "地面をタップして柵を置こう。ボタンでUFOを動かして牛を捕まえ、柵に入れよう！");
        game._descriptionPanelObject = description.gameObject;

        // Left and right are hold buttons: the UFO moves while one is held.
        var panel = Kit.Add<ControlPanel>(Kit.Ui("ControlPanel", canvas.transform, 540, 200, 1080, 300));
        // The order of this array matters: left, right and ok are read at indexes 0, 1 and 6 just
        // below, while near, far, the turns and drop are only stored on the panel.
        panel._buttonImages = new[] { "left", "right", "near", "far", "turn_left", "turn_right", "ok", "drop" }
            .Select(Kit.Sprite).ToArray();
        // The direction becomes the argument of MoveButtonDown: -1 for the left button at x -300
        // and +1 for the right button at x 300.
        panel._leftButton = HoldButton("LeftButton", panel.transform, -300, game, -1f);
        panel._rightButton = HoldButton("RightButton", panel.transform, 300, game, 1f);
        panel._okButton = Kit.Button("OKButton", panel.transform, 0, 0, game, "OKButtonTapped");
        panel._leftButton.image.sprite = panel._buttonImages[0];
        panel._rightButton.image.sprite = panel._buttonImages[1];
        panel._okButton.image.sprite = panel._buttonImages[6];
        game._controlPanel = panel;

        // The Backet model has no parent and stands at z 8 in world space.
        Kit.Add<Backet>(Kit.Model("Backet", null, new Vector3(0, 0.5f, 8)));
    }

    /// <summary>
    /// Kit.Hold wires MoveButtonDown with the single direction argument and MoveButtonUp with none.
    /// A Button is then added to the same object and returned, because the panel's fields are
    /// Buttons and their image sprites are set afterwards.
    /// </summary>
    static Button HoldButton(string name, Transform parent, float x, GameController game, float direction)
    {
        GameObject go = Kit.Hold(name, parent, x, 0, game, "MoveButtonDown", new object[] { direction }, "MoveButtonUp", 200, 200).gameObject;
        return Kit.Add<Button>(go);
    }

    static void UfoPrefab(GameObject root)
    {
        var ufo = Kit.Add<UFO>(root);
        ufo._ufoBody = Kit.Model("UFOBody", root.transform);
        // The Arms object sits 0.3 below the UFO's origin, and each arm is placed 0.4 to either
        // side of it.
        ufo._arms = Kit.Obj("Arms", root.transform, new Vector3(0, -0.3f, 0));
        // The left arm is the right one turned round, so closing turns both inwards.
        ufo._leftArm = ArmModel("LeftArm", ufo._arms.transform, -0.4f, 180);
        ufo._rightArm = ArmModel("RightArm", ufo._arms.transform, 0.4f, 0);

        Color color = new Color(1, 0.8f, 0, 1);
        ufo._moveArrow_X = ArrowModel("MoveArrowX", root.transform, color, new Vector3(-0.5f, 1, 0), new Vector3(0, 1, 0), new Vector3(0.5f, 1, 0));
        ufo._moveArrow_Z = ArrowModel("MoveArrowZ", root.transform, color, new Vector3(0, 1, -0.5f), new Vector3(0, 1, 0), new Vector3(0, 1, 0.5f));
        // The four rotate sprites go in turn around a circle of radius 0.5 at height 1: +x, -z,
        // -x, then +z. The X and Z arrows instead put one sprite at each end and one in the
        // middle.
        ufo._rotateArrow = ArrowModel("RotateArrow", root.transform, color, new Vector3(0.5f, 1, 0), new Vector3(0, 1, -0.5f), new Vector3(-0.5f, 1, 0), new Vector3(0, 1, 0.5f));
    }

    /// <summary>An arm (angle A 0) with its second arm (angle B 40), both with colliders tagged "Arm".</summary>
    static Arm ArmModel(string name, Transform arms, float x, float turn)
    {
        // The first part's collider hangs from its origin down to y -0.6; see ArmPart.
        GameObject arm = ArmPart(name, arms, new Vector3(x, 0, 0));
        arm.transform.localRotation = Quaternion.Euler(0, turn, 0);
        // At y -0.6 the second part starts at the lower tip of the first part, so it hangs from
        // the first arm's end and turns with it.
        GameObject second = ArmPart("SecondArm", arm.transform, new Vector3(0, -0.6f, 0));
        // The tilt of 40 degrees about Z bends the lower part relative to the upper one.
        second.transform.localRotation = Quaternion.Euler(0, 0, 40);
        return Kit.Add<Arm>(arm, a => a._secondArm = second);
    }

    static GameObject ArmPart(string name, Transform parent, Vector3 position)
    {
        GameObject part = Kit.Model(name, parent, position);
        part.tag = "Arm";
        // The center at -0.3 and height 0.6 make the box hang from the part's origin down to -0.6.
        // Both parts of every arm get this box and the Arm tag.
        Kit.Add<BoxCollider>(part, c => { c.center = new Vector3(0, -0.3f, 0); c.size = new Vector3(0.1f, 0.6f, 0.3f); });
        return part;
    }

    static GameObject ArrowModel(string name, Transform ufo, Color color, params Vector3[] positions)
    {
        var arrow = Kit.Add<MoveArrow>(Kit.Obj(name, ufo));
        arrow._arrowColor = color;
        // Sprite i is named Arrow(i+1) and takes the i-th position, so the order of the positions
        // argument is the order of _sprites.
        arrow._sprites = positions.Select((p, i) =>
        {
            GameObject sprite = Kit.Obj("Arrow" + (i + 1), arrow.transform, p);
            Kit.Add<SpriteRenderer>(sprite, r => r.sprite = Kit.Sprite("arrow"));
            return Kit.Add<ArrowSprite>(sprite);
        }).ToArray();
        // The caller stores the GameObject; the MoveArrow component stays on it.
        return arrow.gameObject;
    }

    static void CattlePrefab(GameObject root)
    {
        var cattle = Kit.Add<CattleController>(root);
        // The Animation component goes on the root, while colliders and rigidbodies go on the
        // child parts.
        Kit.Add<Animation>(root);
        // The body box is centred at y 0.6 with height 0.5, so it spans y 0.35 to 0.85. The head
        // sphere sits at its top height, 0.6 forward.
        cattle._body = CattlePart<BoxCollider>("Body", root, new Vector3(0, 0.6f, 0), c => c.size = new Vector3(0.6f, 0.5f, 1.1f));
        CattlePart<SphereCollider>("Head", root, new Vector3(0, 0.85f, 0.6f), c => c.radius = 0.2f);
        // Leg i gets x -0.18 for even i and 0.18 for odd i, and z 0.35 for i below 2. So Leg1 is
        // at (-0.18, 0.35), Leg2 at (0.18, 0.35), and Leg3 and Leg4 at z -0.35. Each capsule of
        // height 0.4 centred at y 0.2 reaches from the ground to the body.
        for (int i = 0; i < 4; i++)
            CattlePart<CapsuleCollider>("Leg" + (i + 1), root, new Vector3(i % 2 == 0 ? -0.18f : 0.18f, 0.2f, i < 2 ? 0.35f : -0.35f),
                c => { c.radius = 0.06f; c.height = 0.4f; });
    }

    static GameObject CattlePart<T>(string name, GameObject cattle, Vector3 position, System.Action<T> shape) where T : Collider
    {
        GameObject part = Kit.Model(name, cattle.transform, position);
        part.tag = "Cattle";
        // T is inferred from the shape action, so this adds the chosen collider type and then
        // shapes it.
        Kit.Add(part, shape);
        // Every part gets its own Rigidbody, the Cattle tag and a CattleCollider; only the body is
        // kept in a field.
        Kit.Add<Rigidbody>(part);
        Kit.Add<CattleCollider>(part);
        return part;
    }
}
