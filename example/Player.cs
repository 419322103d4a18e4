using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A player's input, as the host gives it to the engine: touches, taps on controls, dialog answers,
/// and the printed screen. Program reads these as commands; the tests call them directly.
/// </summary>
public static class Player
{
    /// <summary>Registers every scene and loads the first one.</summary>
    public static void Start(string scene = "Main")
    {
        Host.Reset();
        Scenes.RegisterAll();
        // The managers live in Main; another first scene is reached from it, as a player would.
        Host.LoadNow("Main");
        Host.Frame();
        if (scene != "Main") { Host.LoadNow(scene); Host.Frame(); }
    }

    public static void Wait(float seconds) => Host.Run(seconds);
    public static void Down(float x, float y) { Host.TouchDown(new Vector2(x, y)); Host.Frame(); }
    public static void Move(float x, float y) { Host.TouchMove(new Vector2(x, y)); Host.Frame(); }
    public static void Up() { Host.TouchUp(); Host.Frame(); }

    /// <summary>An active object by name; "NAME#N" is the N-th of several with that name.</summary>
    public static GameObject Find(string name)
    {
        int hash = name.LastIndexOf('#');
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return GameObject.Find(name);
        return Host.LiveObjects().Where(g => g.name == name.Substring(0, hash)).Skip(n - 1).FirstOrDefault();
    }

    /// <summary>Where a control or object is on screen: UI at its pixel position, 3D things through the main camera.</summary>
    public static Vector2 ScreenPoint(GameObject go)
    {
        if (go.transform is RectTransform) return go.transform.position;
        Collider c = go.GetComponent<Collider>();
        Vector3 world = c != null ? c.bounds.center : go.transform.position;
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>Clicks a button or flips a toggle as the event system would: down, then up and the click. False when it can't be clicked.</summary>
    public static bool Tap(string name)
    {
        GameObject go = Find(name);
        Selectable control = go?.GetComponent<Selectable>();
        // A touchable 3D part (a pointer trigger) is clicked by a press and a release on it.
        if (control == null && go?.GetComponent<EventTrigger>() != null) return Press(name) && Release(name);
        if (control == null || !control.IsInteractable()) return false;
        Vector2 point = ScreenPoint(go);
        Down(point.x, point.y);
        Host.TouchUp();
        if (control.IsInteractable())
        {
            if (control is Button button) button.onClick.Invoke();
            else if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
        }
        Host.Frame();
        return true;
    }

    public static bool Press(string name)
    {
        EventTrigger trigger = Find(name)?.GetComponent<EventTrigger>();
        if (trigger == null || !Usable(trigger.gameObject)) return false;
        Host.TouchDown(ScreenPoint(trigger.gameObject));
        trigger.pointerDown.Invoke();
        Host.Frame();
        return true;
    }

    public static bool Release(string name)
    {
        EventTrigger trigger = Find(name)?.GetComponent<EventTrigger>();
        if (trigger == null) return false;
        Host.TouchUp();
        trigger.pointerUp.Invoke();
        Host.Frame();
        return true;
    }

    static bool Usable(GameObject go) => go.GetComponent<Selectable>() is Selectable s ? s.IsInteractable() : go.activeInHierarchy;

    public static bool Slide(string name, float value)
    {
        Slider slider = Find(name)?.GetComponent<Slider>();
        if (slider == null || !slider.IsInteractable()) return false;
        slider.value = value;
        Host.Frame();
        return true;
    }

    public static bool Answer(string label)
    {
        bool pressed = DialogManager.Instance.Press(label);
        Host.Frame();
        return pressed;
    }

    /// <summary>Each active object and what a player sees of it.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Host.Roots()) Describe(root, 0, sb);
        DialogManager dialog = DialogManager.Instance;
        if (dialog.IsOpen) sb.AppendLine($"dialog: {dialog.Title} | {dialog.Message} " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
        return sb.ToString();
    }

    static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        var parts = new StringBuilder();
        foreach (Component c in go.GetComponents<Component>())
            parts.Append(c switch
            {
                TMP_Text t => $" \"{t.text}\"" + Alpha(t.color),
                TextMeshPro t => $" \"{t.text}\"",
                Text t => $" \"{t.text}\"",
                Image i => (i.sprite != null ? " image=" + i.sprite.name : "") + (i.fillAmount < 1 ? $" fill={F(i.fillAmount)}" : "") + Alpha(i.color),
                SpriteRenderer r => r.enabled ? " sprite=" + r.sprite?.name : "",
                CanvasGroup g => g.alpha < 1 ? $" group-alpha={F(g.alpha)}" : "",
                Toggle t => (t.isOn ? " [on]" : " [off]") + Point(go),
                Slider s => $" [slider {F(s.value)}]" + Point(go),
                Button b => (b.IsInteractable() ? " [button]" : " [button, not interactable]") + Point(go),
                EventTrigger e => " [hold]" + Point(go),
                Collider col => col.enabled ? " [collider]" + Point(go) : "",
                AudioSource a => a.isPlaying ? $" (playing, volume {F(a.volume)})" : "",
                UnityStandardAssets.ImageEffects.Blur b => b.enabled ? $" blur={b.iterations}" : "",
                _ => "",
            });
        sb.Append(' ', depth * 2).Append(go.name).Append(Pose(go.transform)).Append(parts).AppendLine();
        foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
    }

    static string Point(GameObject go)
    {
        if (Camera.main == null && !(go.transform is RectTransform)) return "";
        Vector2 p = ScreenPoint(go);
        return $" @{p.x:0},{p.y:0}";
    }

    /// <summary>An object not of the UI: its turn as Euler angles where it isn't zero, its scale where it isn't one.</summary>
    static string Pose(Transform t)
    {
        if (t is RectTransform) return "";
        Vector3 e = t.localEulerAngles, s = t.localScale;
        string rot = Quaternion.Angle(t.localRotation, Quaternion.identity) < 0.01f ? "" : $" rot={Turn(e.x)},{Turn(e.y)},{Turn(e.z)}";
        string scale = s == Vector3.one ? "" : s.x == s.y && s.y == s.z ? $" scale={F(s.x)}" : $" scale={F(s.x)},{F(s.y)},{F(s.z)}";
        return rot + scale;
    }

    static string Turn(float angle) => F(MathF.Round(Mathf.DeltaAngle(0, angle), 2) + 0f);
    static string Alpha(Color c) => c.a < 1 ? $" alpha={F(c.a)}" : "";
    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>Runs one command line of the example; false for a line it doesn't know.</summary>
    public static bool Command(string line)
    {
        string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        string arg = w.Length > 1 ? w[1].Trim() : "";
        float[] nums = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (w[0])
        {
            case "wait": Wait(nums[0]); return true;
            case "down": Down(nums[0], nums[1]); return true;
            case "move": Move(nums[0], nums[1]); return true;
            case "up": Up(); return true;
            case "tap": return Said(Tap(arg), "cannot tap " + arg);
            case "press": return Said(Press(arg), "cannot press " + arg);
            case "release": return Said(Release(arg), "cannot release " + arg);
            case "slide":
                int cut = arg.LastIndexOf(' ');
                return Said(Slide(arg.Substring(0, cut), float.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture)), "cannot slide " + arg);
            case "answer": return Said(Answer(arg), "no dialog button " + arg);
            case "show": Host.Report(Show().TrimEnd()); return true;
            default: return false;
        }
    }

    static bool Said(bool done, string otherwise)
    {
        if (!done) Host.Report(otherwise);
        return true;
    }
}
