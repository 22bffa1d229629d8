// Part of the plain stand-in for the Unity engine: an axis-aligned box.
namespace UnityEngine
{
  public struct Bounds
  {
    private Vector3 _center;
    private Vector3 _extents;

    public Bounds(Vector3 center, Vector3 size)
    {
      _center = center;
      _extents = size * 0.5f;
    }

    public Vector3 center
    {
      get
      {
        return _center;
      }
    }

    public Vector3 size
    {
      get
      {
        return _extents * 2f;
      }
    }

    public Vector3 extents
    {
      get
      {
        return _extents;
      }
    }

    public Vector3 min
    {
      get
      {
        return _center - _extents;
      }
    }

    public Vector3 max
    {
      get
      {
        return _center + _extents;
      }
    }

    /// <summary>The point of the box nearest to the given one.</summary>
    internal Vector3 ClosestPoint(Vector3 point)
    {
      Vector3 lo = min;
      Vector3 hi = max;
      return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
    }
  }
}
