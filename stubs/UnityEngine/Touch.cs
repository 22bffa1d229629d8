// Part of the plain stand-in for the Unity engine: a finger on the screen, as the host sets it (its id is not
// kept: nothing reads it).
namespace UnityEngine
{
  public struct Touch
  {
    public Vector2 position;
    public TouchPhase phase;

    public Touch(int fingerId, Vector2 position, TouchPhase phase)
    {
      this.position = position;
      this.phase = phase;
    }
  }
}
