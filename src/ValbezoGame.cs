/// <summary>
/// The game as the framework sees it.
/// </summary>
public static class ValbezoGame
{
  /// <summary>
  /// True while the in-game scene is the one played.
  /// </summary>
  public static bool IsInGame()
  {
    return InGameScene.IsInGame;
  }
}
