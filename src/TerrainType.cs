namespace Assets.CavemanWars.Scripts.TowerDefence.Player.Grid
{
  /// <summary>
  /// The ground under a grid cell, read from the tag of the collider below it. Plain comes first:
  /// it is the default and the baseline the terrain feedback compares against.
  /// </summary>
  public enum TerrainType
  {
    ePlain,
    eForest,
    eDesert
  }
}
