// Part of the plain stand-in for the Unity engine: a 2D texture (no pixels, only its size).
namespace UnityEngine
{
  public class Texture2D : Texture
  {
    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
    }
  }
}
