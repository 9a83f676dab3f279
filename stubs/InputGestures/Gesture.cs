// Stand-in for the input gesture kit's static events (touch, mouse, multi tap, drag); the host raises them from its commands.
using UnityEngine;

public class Tap
{
    public Vector2 pos;
    public int count;

    public Tap(Vector2 pos, int count) { this.pos = pos; this.count = count; }
}

public class DragInfo
{
    public Vector2 pos;
    public Vector2 delta;
    public int fingerCount = 1;

    public DragInfo(Vector2 pos, Vector2 delta) { this.pos = pos; this.delta = delta; }
}

public static class Gesture
{
    public delegate void TouchHandler(Vector2 pos);
    public delegate void MultiTapHandler(Tap tap);
    public delegate void DraggingHandler(DragInfo dragInfo);

    public static event TouchHandler onTouchDownE;
    public static event TouchHandler onTouchE;
    public static event TouchHandler onTouchUpE;
    public static event TouchHandler onMouse1DownE;
    public static event TouchHandler onMouse1E;
    public static event TouchHandler onMouse1UpE;
    public static event MultiTapHandler onMultiTapE;
    public static event DraggingHandler onDraggingStartE;

    // Host hooks: a finger touches down, moves (held) and lifts at a screen point.
    public static void RaiseTouchDown(Vector2 pos) { onTouchDownE?.Invoke(pos); }
    public static void RaiseTouch(Vector2 pos) { onTouchE?.Invoke(pos); }
    public static void RaiseTouchUp(Vector2 pos) { onTouchUpE?.Invoke(pos); }

    // Host hooks: the left mouse button pressed, held and released at a screen point.
    public static void RaiseMouse1Down(Vector2 pos) { onMouse1DownE?.Invoke(pos); }
    public static void RaiseMouse1(Vector2 pos) { onMouse1E?.Invoke(pos); }
    public static void RaiseMouse1Up(Vector2 pos) { onMouse1UpE?.Invoke(pos); }

    // Host hook: several quick taps at one point (count 2 for a double tap).
    public static void RaiseMultiTap(Tap tap) { onMultiTapE?.Invoke(tap); }

    // Host hook: a drag begins.
    public static void RaiseDragStart(DragInfo drag) { onDraggingStartE?.Invoke(drag); }
}
