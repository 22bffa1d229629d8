// Part of the plain stand-in for the Unity engine: touches and mouse, set by the host (kept until set again).
namespace UnityEngine
{
  public static class Input
  {
    private static Touch[] _touches = new Touch[0];
    private static bool _mouseHeld;

    public static int touchCount
    {
      get { return _touches.Length; }
    }

    public static Touch GetTouch(int index)
    {
      return _touches[index];
    }

    public static void SetTouches(params Touch[] touches)
    {
      _touches = (Touch[])touches.Clone();
    }

    /// <summary>Sets whether the left button is held (the position is not kept: nothing reads it).</summary>
    public static void SetMouse(Vector3 position, bool pressed)
    {
      _mouseHeld = pressed;
    }

    public static bool GetMouseButton(int button)
    {
      return button == 0 && _mouseHeld;
    }

    internal static void Reset()
    {
      _touches = new Touch[0];
      _mouseHeld = false;
    }
  }
}
