// Part of the plain stand-in for the Unity engine: a sound asset (nothing is played), with its length.
namespace UnityEngine
{
  public sealed class AudioClip : Object
  {
    [SerializeField]
    private float _length;

    /// <summary>Length in seconds.</summary>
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
  }
}
