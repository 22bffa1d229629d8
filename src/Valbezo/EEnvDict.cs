namespace Valbezo.Game
{
  /// <summary>
  /// The sections of the stored user settings.
  /// </summary>
  public enum EEnvDict
  {
    General,
    Runtime,
    UserProfile,
    SAVE_SETTINGS,
    SAVE_STATS
  }
}
