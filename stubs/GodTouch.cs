// Replacement for GodTouch: reads the single touch (the mouse's left button) as a phase and a screen position.
using UnityEngine;

public enum GodPhase
{
    Began,
    Moved,
    Ended,
    Canceled,
    Unknown
}

public static class GodTouch
{
    // Began in the frame the button goes down, Ended in the frame it goes up,
    // Moved while it is held, otherwise Unknown.
    public static GodPhase GetPhase()
    {
        if (Input.GetMouseButtonDown(0))
        {
            return GodPhase.Began;
        }
        if (Input.GetMouseButtonUp(0))
        {
            return GodPhase.Ended;
        }
        if (Input.GetMouseButton(0))
        {
            return GodPhase.Moved;
        }
        return GodPhase.Unknown;
    }

    // The touch position in screen pixels.
    public static Vector3 GetPosition()
    {
        return Input.mousePosition;
    }
}
