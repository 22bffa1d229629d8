// Part of the plain stand-in for the Unity engine: random numbers from a generator whose seed the host can set.
namespace UnityEngine
{
  public static class Random
  {
    private static int _seed;
    private static System.Random _random = new System.Random(0);

    public static int seed
    {
      get { return _seed; }
      set
      {
        _seed = value;
        _random = new System.Random(value);
      }
    }

    /// <summary>A number from min (inclusive) to max (exclusive); min when max is not above it.</summary>
    public static int Range(int min, int max)
    {
      if (max <= min)
      {
        return min;
      }
      return _random.Next(min, max);
    }

    /// <summary>A number from min to max, both inclusive.</summary>
    public static float Range(float min, float max)
    {
      return min + (max - min) * value;
    }

    /// <summary>A number from 0 to 1, both inclusive.</summary>
    public static float value
    {
      get { return _random.Next(0, 16777217) / 16777216f; }
    }
  }
}
