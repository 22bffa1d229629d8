// Part of the plain stand-in for the Unity engine: frame time. The host advances time by a fixed delta
// time (0.02 s unless the host sets another).
namespace UnityEngine
{
  public static class Time
  {
    private static float _deltaTime = 0.02f;
    private static float _time;

    public static float deltaTime
    {
      get { return _deltaTime; }
      set { _deltaTime = value; }
    }

    /// <summary>Game time in seconds since the host started (or was reset).</summary>
    public static float time
    {
      get { return _time; }
      internal set { _time = value; }
    }
  }
}
