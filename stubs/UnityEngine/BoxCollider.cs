// Part of the plain stand-in for the Unity engine: a box collider, oriented and scaled with its
// transform.
using System;

namespace UnityEngine
{
  public class BoxCollider : Collider
  {
    [SerializeField]
    private Vector3 _center = Vector3.zero;
    [SerializeField]
    private Vector3 _size = Vector3.one;

    public Vector3 center
    {
      get
      {
        return _center;
      }
      set
      {
        _center = value;
      }
    }

    public Vector3 size
    {
      get
      {
        return _size;
      }
      set
      {
        _size = value;
      }
    }

    public override Bounds bounds
    {
      get
      {
        Matrix4x4 m = transform.localToWorldMatrix;
        Vector3 e = _size * 0.5f;
        Vector3 worldExtents = new Vector3(
          Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
          Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
          Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
        return new Bounds(m.MultiplyPoint3x4(_center), worldExtents * 2f);
      }
    }

    internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
    {
      hit = new RaycastHit();
      Matrix4x4 toLocal = transform.worldToLocalMatrix;
      Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
      Vector3 d = toLocal.MultiplyVector(ray.direction);
      Vector3 lo = _center - Abs(_size) * 0.5f;
      Vector3 hi = _center + Abs(_size) * 0.5f;
      float tNear = float.NegativeInfinity;
      float tFar = float.PositiveInfinity;
      int axis = -1;
      for (int i = 0; i < 3; i++)
      {
        float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
        float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
        float loi = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z);
        float hii = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
        if (Math.Abs(di) < 1e-12f)
        {
          if (oi < loi || oi > hii)
          {
            return false;
          }
          continue;
        }
        float t1 = (loi - oi) / di;
        float t2 = (hii - oi) / di;
        if (t1 > t2)
        {
          float tmp = t1;
          t1 = t2;
          t2 = tmp;
        }
        if (t1 > tNear)
        {
          tNear = t1;
          axis = i;
        }
        if (t2 < tFar)
        {
          tFar = t2;
        }
        if (tNear > tFar)
        {
          return false;
        }
      }
      if (axis < 0 || tNear < 0f || tNear > maxDistance)
      {
        return false;
      }
      hit = new RaycastHit(this, tNear);
      return true;
    }

    private static Vector3 Abs(Vector3 v)
    {
      return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }
  }
}
