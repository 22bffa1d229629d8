// Part of the plain stand-in for the Unity engine: the collider of a terrain's height field. Rays
// meet it where they cross the ground height sampled below them; without data it is a flat,
// endless plane at its transform's height.
using System;

namespace UnityEngine
{
  public class TerrainCollider : Collider
  {
    [SerializeField]
    private TerrainData _terrainData;

    /// <summary>Its own data, else that of the Terrain on the same object.</summary>
    public TerrainData terrainData
    {
      get
      {
        if (_terrainData == null)
        {
          Terrain terrain = GetComponent<Terrain>();
          if (terrain != null)
          {
            return terrain.terrainData;
          }
        }
        return _terrainData;
      }
      set
      {
        _terrainData = value;
      }
    }

    public override Bounds bounds
    {
      get
      {
        Vector3 origin = transform.position;
        TerrainData data = terrainData;
        if (data == null)
        {
          return new Bounds(origin, new Vector3(float.PositiveInfinity, 0f, float.PositiveInfinity));
        }
        return new Bounds(origin + data.size * 0.5f, data.size);
      }
    }

    internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
    {
      hit = new RaycastHit();
      Vector3 dir = ray.direction;
      if (Math.Abs(dir.y) < 1e-6f)
      {
        return false;
      }
      Vector3 origin = transform.position;
      TerrainData data = terrainData;
      float t = (GroundY(data, origin, ray.origin) - ray.origin.y) / dir.y;
      for (int i = 0; i < 8; i++)
      {
        t = (GroundY(data, origin, ray.GetPoint(t)) - ray.origin.y) / dir.y;
      }
      if (t < 0f || t > maxDistance)
      {
        return false;
      }
      Vector3 p = ray.GetPoint(t);
      if (data != null && (p.x < origin.x || p.x > origin.x + data.size.x || p.z < origin.z || p.z > origin.z + data.size.z))
      {
        return false;
      }
      hit = new RaycastHit(this, p, Vector3.up, t);
      return true;
    }

    private static float GroundY(TerrainData data, Vector3 origin, Vector3 p)
    {
      if (data == null)
      {
        return origin.y;
      }
      return origin.y + data.HeightAt(p.x - origin.x, p.z - origin.z);
    }
  }
}
