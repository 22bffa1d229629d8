// Part of the plain stand-in for the Unity engine: a sphere collider whose radius scales with the
// largest axis of its transform.
using System;

namespace UnityEngine
{
  public class SphereCollider : Collider
  {
    [SerializeField]
    private Vector3 _center = Vector3.zero;
    [SerializeField]
    private float _radius = 0.5f;

    public float radius
    {
      get
      {
        return _radius;
      }
      set
      {
        _radius = value;
      }
    }

    public override Bounds bounds
    {
      get
      {
        float r = WorldRadius();
        return new Bounds(WorldCenter(), new Vector3(r, r, r) * 2f);
      }
    }

    internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
    {
      hit = new RaycastHit();
      Vector3 c = WorldCenter();
      float r = WorldRadius();
      Vector3 oc = ray.origin - c;
      if (oc.sqrMagnitude <= r * r)
      {
        return false;
      }
      float b = Vector3.Dot(oc, ray.direction);
      float disc = b * b - (oc.sqrMagnitude - r * r);
      if (disc < 0f)
      {
        return false;
      }
      float t = -b - (float)Math.Sqrt(disc);
      if (t < 0f || t > maxDistance)
      {
        return false;
      }
      hit = new RaycastHit(this, t);
      return true;
    }

    internal override bool Overlaps(Vector3 center, float radius)
    {
      float r = WorldRadius() + radius;
      return (WorldCenter() - center).sqrMagnitude <= r * r;
    }

    private Vector3 WorldCenter()
    {
      return transform.localToWorldMatrix.MultiplyPoint3x4(_center);
    }

    private float WorldRadius()
    {
      return Math.Abs(_radius) * MaxScale();
    }
  }
}
