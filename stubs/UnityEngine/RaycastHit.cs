// Part of the plain stand-in for the Unity engine: what a physics ray hit.
namespace UnityEngine
{
  public struct RaycastHit
  {
    private Collider _collider;
    private float _distance;

    internal RaycastHit(Collider collider, float distance)
    {
      _collider = collider;
      _distance = distance;
    }

    public Collider collider
    {
      get
      {
        return _collider;
      }
    }

    public float distance
    {
      get
      {
        return _distance;
      }
    }
  }
}
