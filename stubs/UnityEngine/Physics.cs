// Part of the plain stand-in for the Unity engine: ray casts and sphere overlaps against the
// enabled colliders of live objects (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
  public static class Physics
  {
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
      return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity);
    }

    /// <summary>The nearest hit along the ray within the distance.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
    {
      hitInfo = new RaycastHit();
      bool found = false;
      foreach (RaycastHit hit in RaycastAll(ray, distance))
      {
        if (!found || hit.distance < hitInfo.distance)
        {
          hitInfo = hit;
          found = true;
        }
      }
      return found;
    }

    /// <summary>Every collider the ray enters within the distance, in no set order.</summary>
    public static RaycastHit[] RaycastAll(Ray ray, float distance)
    {
      List<RaycastHit> hits = new List<RaycastHit>();
      foreach (Collider collider in LiveColliders())
      {
        RaycastHit hit;
        if (collider.Cast(ray, distance, out hit))
        {
          hits.Add(hit);
        }
      }
      return hits.ToArray();
    }

    /// <summary>The colliders touching the sphere (judged by their bounds, spheres exactly).</summary>
    public static Collider[] OverlapSphere(Vector3 position, float radius)
    {
      List<Collider> found = new List<Collider>();
      foreach (Collider collider in LiveColliders())
      {
        if (collider.Overlaps(position, radius))
        {
          found.Add(collider);
        }
      }
      return found.ToArray();
    }

    private static List<Collider> LiveColliders()
    {
      List<Collider> colliders = new List<Collider>();
      foreach (GameObject go in Host.LiveObjects)
      {
        foreach (Collider collider in go.GetComponents<Collider>())
        {
          if (collider.enabled)
          {
            colliders.Add(collider);
          }
        }
      }
      return colliders;
    }
  }
}
