// Part of the plain stand-in for the Unity engine: one key of an AnimationCurve.
namespace UnityEngine
{
  public struct Keyframe
  {
    private float _time;
    private float _value;
    private float _inTangent;
    private float _outTangent;

    public Keyframe(float time, float value)
    {
      _time = time;
      _value = value;
      _inTangent = 0f;
      _outTangent = 0f;
    }

    public Keyframe(float time, float value, float inTangent, float outTangent)
    {
      _time = time;
      _value = value;
      _inTangent = inTangent;
      _outTangent = outTangent;
    }

    /// <summary>
    /// Read-only in this stub; Unity's Keyframe also lets time, value and tangents be set.
    /// </summary>
    public float time
    {
      get
      {
        return _time;
      }
    }

    public float value
    {
      get
      {
        return _value;
      }
    }

    public float inTangent
    {
      get
      {
        return _inTangent;
      }
    }

    public float outTangent
    {
      get
      {
        return _outTangent;
      }
    }
  }
}
