// Part of the plain stand-in for the Unity engine: a texture (no pixels, only its size).
namespace UnityEngine
{
  public class Texture : Object
  {
    [SerializeField]
    private int _width;
    [SerializeField]
    private int _height;

    public int width
    {
      get
      {
        return _width;
      }
      set
      {
        _width = value;
      }
    }

    public int height
    {
      get
      {
        return _height;
      }
      set
      {
        _height = value;
      }
    }
  }
}
