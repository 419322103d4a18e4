// Replacement for iTween: moves, scales and rotates a GameObject towards a target over a given time.
// Each tween is an iTween component on the target object; it removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, Scale, Rotate }

    private Kind _kind;
    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _elapsed;
    private bool _stopped;

    // Builds a Hashtable from key, value pairs.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move, target.transform.position);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale, target.transform.localScale);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate, target.transform.eulerAngles);
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind, Vector3 current)
    {
        // A new tween of the same kind replaces the running one.
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old != null && old._kind == kind && !old._stopped)
            {
                old._stopped = true;
                Destroy(old);
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._from = current;
        tween._to = new Vector3(
            ReadFloat(args, "x", current.x),
            ReadFloat(args, "y", current.y),
            ReadFloat(args, "z", current.z));
        // Only x, y, z and time are read; keys such as delay, easetype, islocal or oncomplete are
        // ignored here, though iTween honours them.
        tween._time = ReadFloat(args, "time", 1f);
        tween._elapsed = 0f;
    }

    private static float ReadFloat(Hashtable args, string key, float fallback)
    {
        if (args == null || !args.ContainsKey(key) || args[key] == null)
        {
            return fallback;
        }
        return Convert.ToSingle(args[key]);
    }

    private void Update()
    {
        if (_stopped)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        // Progress is linear in time here, unlike iTween, whose default ease type is easeOutExpo.
        float t = _time <= 0f ? 1f : Mathf.Clamp01(_elapsed / _time);
        Apply(t);

        if (t >= 1f)
        {
            _stopped = true;
            Destroy(this);
        }
    }

    private void Apply(float t)
    {
        if (_kind == Kind.Move)
        {
            transform.position = t >= 1f ? _to : Vector3.Lerp(_from, _to, t);
        }
        else if (_kind == Kind.Scale)
        {
            transform.localScale = t >= 1f ? _to : Vector3.Lerp(_from, _to, t);
        }
        else
        {
            Vector3 euler = t >= 1f
                ? _to
                : new Vector3(
                    Mathf.LerpAngle(_from.x, _to.x, t),
                    Mathf.LerpAngle(_from.y, _to.y, t),
                    Mathf.LerpAngle(_from.z, _to.z, t));
            transform.rotation = Quaternion.Euler(euler);
        }
    }
}
