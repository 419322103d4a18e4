// Stand-in for the Unity engine: events, UI controls, TextMeshPro, audio, sprites and the blur
// effect, as plain state that the scripts set and the host reads and prints.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners wired in the scene: a target object, a method name and, where the inspector gives one, its argument.</summary>
    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args));

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, args) in persistent)
                copy.persistent.Add((map.TryGetValue(target, out Object m) ? m : target, method, args));
            return copy;
        }

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var (target, method, args) in persistent.ToList())
            {
                if (target == null) continue;
                object[] given = args.Length > 0 ? args : dynamicArgs;
                MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == given.Length)
                    ?? target.GetType().GetMethod(method, Type.EmptyTypes);
                m.Invoke(target, m.GetParameters().Length == 0 ? null : given);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { InvokePersistent(new object[0]); foreach (UnityAction a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg) { InvokePersistent(new object[] { arg }); foreach (UnityAction<T0> a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Pointer down and up handlers of a control (hold buttons, drag areas), fired by the host.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public Events.UnityEvent pointerDown = new Events.UnityEvent();
        public Events.UnityEvent pointerUp = new Events.UnityEvent();
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Sprite has no public constructor in Unity, which makes sprites through Sprite.Create;
        /// here one can be made with new and given a name.
        /// </summary>
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animation : Behaviour { }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    [RequireRectTransform]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public AdditionalCanvasShaderChannels additionalShaderChannels;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A plain settable field that defaults to one second here, whereas Unity's
        /// AudioClip.length is read-only and comes from the clip's data.
        /// </summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool _playing;
        float _startTime;

        /// <summary>A sound stops by itself when its clip (one second without one) ends, unless it loops.</summary>
        public bool isPlaying => _playing && (loop || Time.time - _startTime < (clip != null ? clip.length : 1f));

        /// <summary>
        /// Play never checks for a clip here: it only records the start time and reports to the
        /// host, so isPlaying turns true even with no clip, while Unity's AudioSource plays nothing
        /// when clip is null.
        /// </summary>
        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
            Host.Report("sound: " + gameObject.name);
        }

        public void Stop() { _playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is returned, whereas Unity's AudioMixer.SetFloat returns
        /// false for a parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public class GraphicRaycaster : Behaviour { }

    [RequireRectTransform]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        /// <summary>
        /// Highlighted and pressed colors are plain white here, whereas Unity's default block tints
        /// them slightly grey.
        /// </summary>
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
        };
    }

    [RequireRectTransform]
    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Image image => GetComponent<Image>();

        /// <summary>As the event system judges it: active, enabled, interactable, and no parent group blocking input.</summary>
        public bool IsInteractable()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : Events.UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float _value;
        public float value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (_value == value) return;
                _value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The 3D (world space) text; it has no RectTransform requirement of its own here.</summary>
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.Behaviour
    {
        public int iterations = 3;
    }
}
