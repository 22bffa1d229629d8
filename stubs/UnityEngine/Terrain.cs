// Part of the plain stand-in for the Unity engine: a terrain laid from its transform's position
// over its data's size.
namespace UnityEngine
{
  public sealed class Terrain : Behaviour
  {
    [SerializeField]
    private TerrainData _terrainData;

    /// <summary>The first enabled terrain of a live object.</summary>
    public static Terrain activeTerrain
    {
      get
      {
        foreach (GameObject go in Host.LiveObjects)
        {
          Terrain terrain = go.GetComponent<Terrain>();
          if (terrain != null && terrain.enabled)
          {
            return terrain;
          }
        }
        return null;
      }
    }

    public TerrainData terrainData
    {
      get
      {
        return _terrainData;
      }
      set
      {
        _terrainData = value;
      }
    }

    /// <summary>The height of the ground below a world position, relative to the terrain's position.</summary>
    public float SampleHeight(Vector3 worldPosition)
    {
      if (_terrainData == null)
      {
        return 0f;
      }
      Vector3 origin = transform.position;
      return _terrainData.HeightAt(worldPosition.x - origin.x, worldPosition.z - origin.z);
    }
  }
}
