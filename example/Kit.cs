using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds scene objects as a Unity scene holds them: UI on screen-space canvases (positions in
/// screen pixels, origin bottom left), blank placeholder models, sounds, and controls wired to
/// the handlers the scripts offer.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position ?? Vector3.zero;
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static Camera MainCamera(Vector3 position, Vector3 euler = default)
    {
        GameObject go = Obj("Main Camera", null, position);
        go.tag = "MainCamera";
        go.transform.rotation = Quaternion.Euler(euler);
        return go.AddComponent<Camera>();
    }

    /// <summary>A screen-space canvas; a fader canvas also gets the CanvasGroup and CanvasFader the scripts fade.</summary>
    public static Canvas Canvas(string name, Transform parent = null, bool fader = false)
    {
        GameObject go = Ui(name, parent, 0, 0, Screen.width, Screen.height);
        go.transform.localPosition = Vector3.zero;
        var canvas = go.AddComponent<Canvas>();
        go.AddComponent<GraphicRaycaster>();
        if (fader) { go.AddComponent<CanvasGroup>(); go.AddComponent<CanvasFader>(); }
        return canvas;
    }

    public static GameObject Ui(string name, Transform parent, float x, float y, float w = 200, float h = 80)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    public static Sprite Sprite(string name) => new Sprite(name);

    public static Image Image(string name, Transform parent, float x, float y, string sprite = null, float w = 200, float h = 80)
    {
        Image image = Ui(name, parent, x, y, w, h).AddComponent<Image>();
        if (sprite != null) image.sprite = Sprite(sprite);
        return image;
    }

    public static TextMeshProUGUI Label(string name, Transform parent, float x, float y, string text = "")
    {
        var label = Ui(name, parent, x, y).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>A button wired to target.method(args), with a text child as in Unity's default button.</summary>
    public static Button Button(string name, Transform parent, float x, float y, UnityEngine.Object target, string method, params object[] args)
    {
        GameObject go = Ui(name, parent, x, y);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (target != null) button.onClick.AddPersistentListener(target, method, args);
        Label(name + " Text", go.transform, 0, 0, name.Replace("Button", ""));
        return button;
    }

    public static Toggle Toggle(string name, Transform parent, float x, float y, UnityEngine.Object target, string method, bool isOn = false)
    {
        GameObject go = Ui(name, parent, x, y);
        go.AddComponent<Image>();
        var toggle = go.AddComponent<Toggle>();
        toggle.isOn = isOn;
        if (target != null) toggle.onValueChanged.AddPersistentListener(target, method);
        return toggle;
    }

    public static Slider Slider(string name, Transform parent, float x, float y, UnityEngine.Object target, string method)
    {
        var slider = Ui(name, parent, x, y).AddComponent<Slider>();
        if (target != null) slider.onValueChanged.AddPersistentListener(target, method);
        return slider;
    }

    /// <summary>A control with pointer down and up handlers: a hold button or a drag area.</summary>
    public static EventTrigger Hold(string name, Transform parent, float x, float y, UnityEngine.Object target,
        string downMethod, object[] downArgs, string upMethod, float w = 200, float h = 80)
    {
        GameObject go = Ui(name, parent, x, y, w, h);
        go.AddComponent<Image>();
        var trigger = go.AddComponent<EventTrigger>();
        trigger.pointerDown.AddPersistentListener(target, downMethod, downArgs ?? new object[0]);
        trigger.pointerUp.AddPersistentListener(target, upMethod);
        return trigger;
    }

    /// <summary>A blank placeholder model, with a box collider where it can be touched.</summary>
    public static GameObject Model(string name, Transform parent = null, Vector3? position = null, float size = 0f)
    {
        GameObject go = Obj(name, parent, position);
        if (size > 0) go.AddComponent<BoxCollider>().size = Vector3.one * size;
        return go;
    }

    public static AudioSource Sound(string name, Transform parent = null, bool loop = false)
    {
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.loop = loop;
        return source;
    }

    /// <summary>An asset: built like a scene object, then taken out of the scene (no messages, not found by Find).</summary>
    public static GameObject Prefab(string name, Action<GameObject> build = null, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        build?.Invoke(go);
        return Host.Prefab(go);
    }
}
