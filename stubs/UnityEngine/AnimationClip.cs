// Part of the plain stand-in for the Unity engine: an animation clip, of which only the length and
// wrap mode count (nothing is animated).
namespace UnityEngine
{
  public sealed class AnimationClip : Object
  {
    [SerializeField]
    private float _length;
    [SerializeField]
    private WrapMode _wrapMode = WrapMode.Default;

    public float length
    {
      get
      {
        return _length;
      }
      set
      {
        _length = value;
      }
    }

    public WrapMode wrapMode
    {
      get
      {
        return _wrapMode;
      }
    }
  }
}
