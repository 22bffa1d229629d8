// Stand-in for the spline library's UniSpline: a uniform Catmull-Rom curve through the appended
// points (the ends extended by mirroring), built by Build.
using System.Collections.Generic;
using UnityEngine;

public class UniSpline : BaseSpline
{
  private readonly List<Vector3> _points = new List<Vector3>();

  public void AppendPoint(Vector3 point)
  {
    _points.Add(point);
  }

  /// <summary>Builds the curve through the points appended so far and measures it.</summary>
  public void Build()
  {
    BuildLengthTable();
  }

  protected override int SegmentCount
  {
    get
    {
      // A single point still gives one (empty) segment, so the curve sits on it.
      return _points.Count > 1 ? _points.Count - 1 : _points.Count;
    }
  }

  protected override Vector3 Evaluate(int segment, float t)
  {
    Vector3 p1 = PointAt(segment);
    Vector3 p2 = PointAt(segment + 1);
    Vector3 p0 = PointAt(segment - 1);
    Vector3 p3 = PointAt(segment + 2);
    float t2 = t * t;
    float t3 = t2 * t;
    return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
  }

  /// <summary>The point at this index; before the first and after the last, the neighbour mirrored.</summary>
  private Vector3 PointAt(int index)
  {
    int last = _points.Count - 1;
    if (last == 0)
    {
      return _points[0];
    }
    if (index < 0)
    {
      return 2f * _points[0] - _points[1];
    }
    if (index > last)
    {
      return 2f * _points[last] - _points[last - 1];
    }
    return _points[index];
  }
}
