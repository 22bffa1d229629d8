/// <summary>
/// The in-game scene's shared instances: each component sets its own member in Awake/OnEnable
/// (and clears it when it goes), the others read them from here.
/// </summary>
public static class CavemenSingleton
{
  public static AnimatedTextManager AnimatedTextManager { get; set; }
  /// <summary>
  /// AudioManager sets this in Awake and clears it in OnDestroy only while it still points to
  /// itself, so a newer instance that has already woken is not wiped.
  /// </summary>
  public static AudioManager AudioManagerInstance { get; set; }
  public static AutomaticDefence AutomaticDefence { get; set; }
  public static CameraController CameraControllerInstance { get; set; }
  public static ContinueDeck ContinueDeckInstance { get; set; }
  public static DeckManager DeckManager { get; set; }
  /// <summary>
  /// EnemiesGlobalSettings reads this for every increased value without a null check, so it must be
  /// set whenever enemies are scaled.
  /// </summary>
  public static DifficultyManager DifficultyManager { get; set; }
  public static EnemiesGlobalSettings EnemiesGlobalSettings { get; set; }
  public static FXManager FXManagerInstance { get; set; }
  public static HUDInGameCardEffectManager HUDInGameCardEffectManager { get; set; }
  public static HexagonalGrid HexagonalGrid { get; set; }
  /// <summary>
  /// CameraController.GoToHut reads the hut's position from here, so the hut must be registered
  /// before that trip starts.
  /// </summary>
  public static Hut Hut { get; set; }
  /// <summary>
  /// Set in CavemenInGameFlow.Awake and never cleared by that class; DeckManager.Update reads
  /// InGame from here every frame.
  /// </summary>
  public static CavemenInGameFlow InGameFlow { get; set; }
  public static InGameInputController InGameInputController { get; set; }
  public static LevelManager LevelManager { get; set; }
  public static LongerPowerTokenManager LongerPowerTokenManager { get; set; }
  public static MenuFlow MenuFlow { get; set; }
  public static MissionManager MissionManager { get; set; }
  public static PlayerCardAutoSelection PlayerCardAutoSelection { get; set; }
  public static PowerManager PowerManager { get; set; }
  public static ProjectilesRain ProjectilesRainManager { get; set; }
  public static ScoreManager ScoreManagerInstance { get; set; }
  public static StoneCoinsTokenManager StoneCoinsTokenManager { get; set; }
  public static TurnManager TurnManager { get; set; }
  public static TutorielPopupManager TutorielPopupManager { get; set; }
  /// <summary>
  /// DestinationZone and DifficultyManager read this in Start rather than Awake: every Awake of a
  /// loaded scene runs before its first Start, so the wave manager is set by then.
  /// </summary>
  public static WaveManager WaveManagerInstance { get; set; }
}
