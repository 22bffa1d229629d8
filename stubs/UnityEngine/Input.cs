// Part of the plain stand-in for the Unity engine: touches and mouse, set by the host (kept until set again).
namespace UnityEngine
{
  public static class Input
  {
    private static Touch[] _touches = new Touch[0];
    private static Vector3 _mousePosition;
    private static bool _mouseHeld;
    private static bool _mouseHeldLastFrame;

    public static int touchCount
    {
      get { return _touches.Length; }
    }

    public static Touch[] touches
    {
      get { return (Touch[])_touches.Clone(); }
    }

    public static Touch GetTouch(int index)
    {
      return _touches[index];
    }

    public static void SetTouches(params Touch[] touches)
    {
      _touches = (Touch[])touches.Clone();
    }

    public static Vector3 mousePosition
    {
      get { return _mousePosition; }
    }

    /// <summary>Sets the mouse position and whether the left button is held.</summary>
    public static void SetMouse(Vector3 position, bool pressed)
    {
      _mousePosition = position;
      _mouseHeld = pressed;
    }

    public static bool GetMouseButton(int button)
    {
      return button == 0 && _mouseHeld;
    }

    /// <summary>True in the frame the left button went down.</summary>
    public static bool GetMouseButtonDown(int button)
    {
      return button == 0 && _mouseHeld && !_mouseHeldLastFrame;
    }

    /// <summary>True in the frame the left button was released.</summary>
    public static bool GetMouseButtonUp(int button)
    {
      return button == 0 && !_mouseHeld && _mouseHeldLastFrame;
    }

    internal static void EndFrame()
    {
      _mouseHeldLastFrame = _mouseHeld;
    }

    internal static void Reset()
    {
      _touches = new Touch[0];
      _mousePosition = Vector3.zero;
      _mouseHeld = false;
      _mouseHeldLastFrame = false;
    }
  }
}
