// Part of the plain stand-in for the Unity engine: a terrain's size and height field. The heights
// come from a function the host may set (x, z from the terrain's corner -> height above it); without
// one the terrain is flat.
using System;

namespace UnityEngine
{
  public sealed class TerrainData : Object
  {
    [SerializeField]
    private Vector3 _size = new Vector3(2000f, 600f, 2000f);

    /// <summary>Set by the host: height above the terrain's origin at a local (x, z).</summary>
    public Func<float, float, float> HeightFunction;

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

    internal float HeightAt(float localX, float localZ)
    {
      if (HeightFunction == null)
      {
        return 0f;
      }
      return HeightFunction(localX, localZ);
    }
  }
}
