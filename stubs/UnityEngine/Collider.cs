// Part of the plain stand-in for the Unity engine: the base of the colliders that rays and sphere
// overlaps test (there is no physics simulation).
namespace UnityEngine
{
  public abstract class Collider : Component
  {
    [SerializeField]
    private bool _enabled = true;
    [SerializeField]
    private bool _isTrigger;

    public bool enabled
    {
      get
      {
        return _enabled;
      }
      set
      {
        _enabled = value;
      }
    }

    public bool isTrigger
    {
      get
      {
        return _isTrigger;
      }
      set
      {
        _isTrigger = value;
      }
    }

    /// <summary>The world-space axis-aligned box around the collider.</summary>
    public abstract Bounds bounds { get; }

    /// <summary>The first point where the ray enters the collider within the distance; a ray starting inside misses.</summary>
    internal abstract bool Cast(Ray ray, float maxDistance, out RaycastHit hit);

    /// <summary>Whether the sphere touches the collider (its bounds, as the engine's overlap test uses).</summary>
    internal virtual bool Overlaps(Vector3 center, float radius)
    {
      Bounds b = bounds;
      return (b.ClosestPoint(center) - center).sqrMagnitude <= radius * radius;
    }

    /// <summary>The largest absolute scale of the transform's axes.</summary>
    internal float MaxScale()
    {
      Matrix4x4 m = transform.localToWorldMatrix;
      float sx = m.MultiplyVector(Vector3.right).magnitude;
      float sy = m.MultiplyVector(Vector3.up).magnitude;
      float sz = m.MultiplyVector(Vector3.forward).magnitude;
      return Mathf.Max(sx, sy, sz);
    }
  }
}
