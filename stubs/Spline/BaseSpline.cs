// Stand-in for the spline library's BaseSpline: a curve built from points, measured by arc length
// (a table of sampled lengths), read through a SplineIterator at a distance along it.
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseSpline
{
  private const int SamplesPerSegment = 16;

  private readonly List<Vector3> _samples = new List<Vector3>();
  private readonly List<float> _distances = new List<float>();

  /// <summary>Arc length of the built curve.</summary>
  public float Length
  {
    get
    {
      return _distances.Count == 0 ? 0f : _distances[_distances.Count - 1];
    }
  }

  public SplineIterator GetIterator()
  {
    return new SplineIterator(this);
  }

  /// <summary>Number of curve segments, each a function of t in 0..1.</summary>
  protected abstract int SegmentCount { get; }

  protected abstract Vector3 Evaluate(int segment, float t);

  /// <summary>Samples the curve and stores the distance along it at each sample.</summary>
  protected void BuildLengthTable()
  {
    _samples.Clear();
    _distances.Clear();
    int segments = SegmentCount;
    for (int s = 0; s < segments; s++)
    {
      for (int i = (s == 0 ? 0 : 1); i <= SamplesPerSegment; i++)
      {
        Vector3 point = Evaluate(s, (float)i / SamplesPerSegment);
        float distance = _samples.Count == 0 ? 0f : _distances[_distances.Count - 1] + (point - _samples[_samples.Count - 1]).magnitude;
        _samples.Add(point);
        _distances.Add(distance);
      }
    }
  }

  /// <summary>The point at this distance along the curve, clamped to its ends.</summary>
  protected Vector3 PointAtDistance(float distance)
  {
    if (_samples.Count == 0)
    {
      return Vector3.zero;
    }
    if (distance <= 0f)
    {
      return _samples[0];
    }
    if (distance >= Length)
    {
      return _samples[_samples.Count - 1];
    }
    int low = 0;
    int high = _distances.Count - 1;
    while (high - low > 1)
    {
      int middle = (low + high) / 2;
      if (_distances[middle] <= distance)
      {
        low = middle;
      }
      else
      {
        high = middle;
      }
    }
    float span = _distances[high] - _distances[low];
    float ratio = span > 0f ? (distance - _distances[low]) / span : 0f;
    return Vector3.Lerp(_samples[low], _samples[high], ratio);
  }

  /// <summary>Reads a spline at an offset (distance along it), optionally in a transform's space.</summary>
  public class SplineIterator
  {
    private readonly BaseSpline _spline;
    private float _offset;
    private Transform _transform;

    public SplineIterator(BaseSpline spline)
    {
      _spline = spline;
    }

    /// <summary>Distance along the curve, clamped to 0..Length when read.</summary>
    public void SetOffset(float offset)
    {
      _offset = offset;
    }

    /// <summary>The curve's points are in this transform's local space; positions come out in world space.</summary>
    public void SetTransform(Transform transform)
    {
      _transform = transform;
    }

    public Vector3 GetPosition()
    {
      Vector3 point = _spline.PointAtDistance(_offset);
      if (_transform != null)
      {
        point = _transform.localToWorldMatrix.MultiplyPoint(point);
      }
      return point;
    }
  }
}
