// Part of the plain stand-in for the Unity engine: a curve through keyframes, evaluated as a cubic
// Hermite spline between keys with their tangents and clamped outside the first and last key.
using System;

namespace UnityEngine
{
  /// <summary>
  /// Evaluate scans the sorted copy that the setter stores for the key pair around the time, then
  /// blends their values and time-scaled tangents.
  /// </summary>
  [Serializable]
  public class AnimationCurve
  {
    [SerializeField]
    private Keyframe[] _keys;

    public AnimationCurve(params Keyframe[] keys)
    {
      this.keys = keys;
    }

    /// <summary>A copy of the keys, sorted by time.</summary>
    public Keyframe[] keys
    {
      get
      {
        return (Keyframe[])_keys.Clone();
      }
      set
      {
        _keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
        Array.Sort(_keys, CompareByTime);
      }
    }

    public int length
    {
      get
      {
        return _keys.Length;
      }
    }

    public Keyframe this[int index]
    {
      get
      {
        return _keys[index];
      }
    }

    public float Evaluate(float time)
    {
      if (_keys.Length == 0)
      {
        return 0f;
      }
      if (time <= _keys[0].time)
      {
        return _keys[0].value;
      }
      Keyframe last = _keys[_keys.Length - 1];
      if (time >= last.time)
      {
        return last.value;
      }
      int i = 0;
      while (time > _keys[i + 1].time)
      {
        i++;
      }
      Keyframe k0 = _keys[i];
      Keyframe k1 = _keys[i + 1];
      float dt = k1.time - k0.time;
      if (dt <= 0f)
      {
        return k1.value;
      }
      if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
      {
        return k0.value;
      }
      float s = (time - k0.time) / dt;
      float s2 = s * s;
      float s3 = s2 * s;
      float h00 = 2f * s3 - 3f * s2 + 1f;
      float h10 = s3 - 2f * s2 + s;
      float h01 = -2f * s3 + 3f * s2;
      float h11 = s3 - s2;
      return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
    }

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
      // Equal times divide by zero here and still give two keys; Unity instead returns a curve
      // with one key.
      float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
      return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
    }

    private static int CompareByTime(Keyframe a, Keyframe b)
    {
      return a.time.CompareTo(b.time);
    }
  }
}
