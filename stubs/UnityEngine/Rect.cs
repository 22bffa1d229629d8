// Part of the plain stand-in for the Unity engine: a 2D rectangle.
namespace UnityEngine
{
  public struct Rect
  {
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float left, float top, float width, float height)
    {
      x = left;
      y = top;
      this.width = width;
      this.height = height;
    }
  }
}
