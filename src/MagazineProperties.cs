using System;

/// <summary>
/// Shells left in a magazine and how many it holds.
/// </summary>
[Serializable]
public class MagazineProperties
{
  public int currentNbShells;
  public int maxShells;
}
