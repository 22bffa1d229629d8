using System;

/// <summary>
/// The points a hittable is worth when it is killed.
/// </summary>
[Serializable]
public class ScoreProperties
{
  public int numberOfPoint = 1;
}
