/*
 * Drives enemy waves for one in-game scene. At Start it picks a mission description, loads that
 * mission's wave patterns from Resources into a cache and queues the start waves. It then launches
 * queued waves one at a time as each wave's next-wave condition fires, giving each wave a free
 * matching spawn point or parking it until one frees up. Active enemies are tracked with the pool
 * they came from, so deaths can return them and signal when none are left. Each frame it waits for
 * the scene to settle before the first launch, checks victory and defeat, and runs the continue
 * and rescue flow; other objects reach it through CavemenSingleton.WaveManagerInstance, which
 * Awake sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The required component guarantees that GetComponent&lt;CharacterPoolManager&gt;() in Start finds
/// a pool manager.
/// </summary>
[RequireComponent(typeof(CharacterPoolManager))]
public class WaveManager : MonoBehaviour
{
  /// <summary>
  /// Reasons passed to characterNotSpawned, which uses them only to choose a debug message.
  /// </summary>
  public enum ENotSpawnedCause
  {
    E_NOT_SPAWNED_CAUSE_NO_SHOOTZONE,
    E_NOT_SPAWNED_CAUSE_NO_SPAWNPOINT,
    E_NOT_SPAWNED_CAUSE_EMPTY_POOL,
  }

  /// <summary>
  /// Set in Start; GetACharacter reads it, so characters cannot be taken before Start has run.
  /// </summary>
  private CharacterPoolManager _poolManager;
  [SerializeField]
  private List<OverridableCharacterAttributes> CharacterOverridedAttributes = new List<OverridableCharacterAttributes>();

  /// <summary>
  /// Per-mission, per-character-type settings handed to the pool manager in Start along with the
  /// launched mission. Both methods take a pooled GameObject: the first sets it up and deactivates
  /// it, the second activates it and starts it in a wave.
  /// </summary>
  [Serializable]
  public class OverridableCharacterAttributes
  {
    public WaveManager.EMission overrideForMission;
    public Character.ECharacterType eCharacterType;

    public bool useLootOverride;
    public bool useSpeedOverride;
    public bool useStartHpOverride;

    public LootProperties lootPropertiesOverride = new LootProperties();
    public SpeedProperties speedPropertiesOverride = new SpeedProperties();
    public int startHpOverride = 10;

    /// <summary>
    /// Only the speed override is applied here, and only when useSpeedOverride is set; the instance
    /// is deactivated whether or not a Character was found.
    /// </summary>
    public void PoolInitializerFunction(GameObject go)
    {
      Character ch = go.GetComponent<Character>();

      if (ch != null)
      {
        if (useSpeedOverride) { ch.speedProperties = speedPropertiesOverride; }

        // no start HP anymore since it can change during the game
      }
      else
      {
        Debug.LogError("Unable to find the Character component of this instance!!!");
      }

      go.SetActive(false);
    }

    /// <summary>
    /// Activation comes first, then OverrideStatFromDifficulty, then StartInWave, so StartInWave
    /// runs on an already active object after the difficulty step.
    /// </summary>
    public void PoolGetterFunction(GameObject go)
    {
      Pool.ActivateBasicFunction(go);

      Character ch = go.GetComponent<Character>();

      if (ch != null)
      {
        ch.OverrideStatFromDifficulty();
        ch.StartInWave();
      }
      else
      {
        Debug.LogError("Unable to find the Character component of this instance!!!");
      }
    }
  }

  /// <summary>
  /// Maps each instance handed out by GetACharacter to the pool it came from, so ACharacterHasDied
  /// can give it back; its count feeds the victory check, RatioOfEnemies and the none-left signal.
  /// </summary>
  private Dictionary<GameObject, Pool> activeEnemies = new Dictionary<GameObject, Pool>();
  public ICollection<GameObject> ActiveEnnemies
  {
    get
    {
      return activeEnemies.Keys;
    }
  }

  /// <summary>
  /// Sum of available positions over registered ShootZones, rebuilt when the awake counter returns
  /// to zero.
  /// </summary>
  int _totalNumberOfShootSpots;
  public float RatioOfEnemies
  {
    get
    {
      // Example: 3 active enemies over 12 spots gives 0.25; with no spots counted the result is 0
      // instead of a division by zero.
      return _totalNumberOfShootSpots > 0 ? (float)activeEnemies.Count / (float)_totalNumberOfShootSpots : 0;
    }
  }

  /// <summary>
  /// Counts objects that have run Awake but not Start; the WaveManager adds itself in Awake and
  /// removes itself at the end of Start.
  /// </summary>
  static int _nbShootZoneAndSpawnPointAwakenButNotStarted = 0;
  [SerializeField]
  private bool showDebugLogForNoSpawnReason;

  public static int NbDestinationZoneAndSpawnPointAwakenButNotStarted
  {
    get { return _nbShootZoneAndSpawnPointAwakenButNotStarted; }
    // When the count falls back to zero, no counted object is waiting to start, so the shoot spot
    // total is rebuilt and the scene-ready accumulator is armed at 0, which lets Update begin
    // timing. The setter goes through the singleton, so the instance must be set first, as Awake
    // does before incrementing.
    set
    {
      _nbShootZoneAndSpawnPointAwakenButNotStarted = value;
      if (value == 0)
      {
        CavemenSingleton.WaveManagerInstance._totalNumberOfShootSpots = 0;
        foreach (DestinationZone zone in CavemenSingleton.WaveManagerInstance._destinationZones)
        {
          // Exact type comparison: only zones whose runtime type is ShootZone itself are counted,
          // not subclasses.
          if (zone.GetType() == typeof(ShootZone))
            CavemenSingleton.WaveManagerInstance._totalNumberOfShootSpots += (zone as ShootZone).AvailablePositionCount;
        }

        CavemenSingleton.WaveManagerInstance._timeAccuBeforeSceneIsReady = 0f;
      }
    }
  }

  private bool _sceneIsReady;
  public bool SceneIsReady
  {
    get { return _sceneIsReady; }
  }

  // Call when the scene is ready
  private float _timeAccuBeforeSceneIsReady = -1f;
  /// <summary>
  /// Raised once from Update when the scene is judged ready, right after the first wave is launched
  /// or put on manual hold; LateSceneIsReadyEvent is raised next, so its listeners run after these.
  /// </summary>
  public static event Action SceneIsReadyEvent;

  public static event Action LateSceneIsReadyEvent;

  //
  // Mission
  //

  private int _nbContinueshasNeeded = 1;
  /// <summary>
  /// Starts at 1 and is raised in Continue.
  /// </summary>
  public int NbContinueshasNeeded { get { return _nbContinueshasNeeded; } }

  /// <summary>
  /// Checked each frame in CheckVictoryConditions. TIME and END_START_WAVE can end the mission with
  /// a win, while COLLECTED_MONEY and ENDLESS have no win check there, so only the hut's death ends
  /// those missions.
  /// </summary>
  [Serializable]
  public enum EVictoryCondition
  {
    E_VICTORY_CONDITION_TIME,
    E_VICTORY_CONDITION_END_START_WAVE,
    E_VICTORY_CONDITION_COLLECTED_MONEY,
    E_VICTORY_CONDITION_ENDLESS,
  };

  /// <summary>
  /// Values index the missions list: missionEnumToMissionDescriptions creates one entry per value
  /// in enum order, and Start reads missions[(int)mission].
  /// </summary>
  [Serializable]
  public enum EMission
  {
    E_MISSION_EASY,
    E_MISSION_HARD,
    E_MISSION_TUTO,
  }

  [Serializable]
  public enum EDifficulty
  {
    E_DIFFICULTY_EASY,
    E_DIFFICULTY_NORMAL,
    E_DIFFICULTY_HARD,
    E_DIFFICULTY_TUTO,
  }

  /// <summary>
  /// category is a resource folder path. It keys the _patterns cache and is the prefix used when
  /// searching the pattern file list; bonus categories are skipped unless the build is sponsored or
  /// premium.
  /// </summary>
  [Serializable]
  public class WavePatternCategory
  {
    public string category;
    public bool bonusPattern;
    public Character.ECharacterType characterType;
    public SpawnAndDestinationTemplate spawnAndDestinationTemplate;

    public WavePatternCategory(string category, bool bonusPattern)
    {
      this.category = category;
      this.bonusPattern = bonusPattern;
    }
  }

  [Serializable]
  public class MissionDescription
  {
    [HideInInspector]
    public WaveManager.EMission missionType;

    [HideInInspector]
    public List<WavePatternCategory> startWavePatternCategories = new List<WavePatternCategory>();

    [HideInInspector]
    public List<WavePatternCategory> loopWavePatternCategories = new List<WavePatternCategory>();

    [HideInInspector]
    public EVictoryCondition victoryCondition = EVictoryCondition.E_VICTORY_CONDITION_ENDLESS;

    /// <summary>
    /// For E_VICTORY_CONDITION_TIME this is compared with the score manager's MissionTime; the
    /// other conditions do not read it.
    /// </summary>
    [HideInInspector]
    public int victoryConditionAmount = 100;
  }

  /// <summary>
  /// Built with one default description per EMission value; values serialized with the component
  /// replace this default when it loads.
  /// </summary>
  [HideInInspector]
  public List<MissionDescription> missions = new List<MissionDescription>(missionEnumToMissionDescriptions());

  private static List<WaveManager.MissionDescription> missionEnumToMissionDescriptions()
  {
    List<WaveManager.MissionDescription> missionDescriptions = new List<MissionDescription>();
    // Enum.GetValues returns values in ascending numeric order, so entry i describes the mission
    // whose value is i.
    foreach (WaveManager.EMission missionType in Enum.GetValues(typeof(WaveManager.EMission)))
    {
      WaveManager.MissionDescription missionDescription =
          new WaveManager.MissionDescription(); ;
      missionDescription.missionType = missionType;
      missionDescriptions.Add(missionDescription);
    }
    return missionDescriptions;
  }

  /// <summary>
  /// Null until Start picks a mission, so CurrentMissionType must not be read before then.
  /// </summary>
  private MissionDescription _currentMission;

  public EMission CurrentMissionType { get { return _currentMission.missionType; } }

  private bool _useSponsoredWaves;

  public delegate void MissionHasFinished(bool isVictory, EDifficulty difficulty);
  static public event MissionHasFinished MissionHasFinishedEvent;

  static public event MissionHasFinished RescueTeamHasStartedEvent;
  static public event MissionHasFinished RescueTeamHasFinishedEvent;

  static public event MissionHasFinished MissionHasReallyFinishedEarlyEvent;
  static public event MissionHasFinished MissionHasReallyFinishedEvent;

  /// <summary>
  /// Updated by the hut's died event and restored in ResurrectHut; CheckVictoryConditions turns
  /// false into a defeat.
  /// </summary>
  bool _hutIsAlive = true;
  bool _firstWaveHasBeenLaunched;

  bool _lastWaveHasBeenLaunched;
  /// <summary>
  /// Once set, CheckVictoryConditions returns true every frame and wave updates stop; ResurrectHut
  /// clears it after a continue.
  /// </summary>
  bool _hasAlreadyHandleVictoryOrGameOver;
  bool _victory;

  public bool FirstWaveHasBeenLaunched { get { return _firstWaveHasBeenLaunched; } }

  [SerializeField]
  GameplayTimer _freezeAfterContinue = new GameplayTimer();
  [SerializeField]
  GameplayTimer _rescueTeamTimer = new GameplayTimer();

  bool _frozenAfterContinue;
  bool _aWarGoodyHasAlreadyBeenEarnedThisMission;
  /// <summary>
  /// True only if no war goody was earned in this mission and the stored per-level count is still
  /// below StaticGameData.maxNumberOfWarGoodyPerLevel, which is what
  /// _maxNumberOfWarGoodyHasAlreadyBeenEarnedThisLevel holds (see Awake).
  /// </summary>
  public bool CanGiveAWarGoody { get { return !_aWarGoodyHasAlreadyBeenEarnedThisMission && _maxNumberOfWarGoodyHasAlreadyBeenEarnedThisLevel; } }

  bool _maxNumberOfWarGoodyHasAlreadyBeenEarnedThisLevel;
  /// <summary>
  /// Set while the next wave must come from a LaunchWave call rather than from a wave event; a
  /// launch with no sender clears it.
  /// </summary>
  bool _isWaitingForManualNexWave;

  public delegate void ContinueHasBeenUsed();
  static public event ContinueHasBeenUsed MissionHasBeenSurrendered;
  static public event ContinueHasBeenUsed ContinueHasBeenUsedEvent;
  static public event ContinueHasBeenUsed ContinueHasBeenUsedAndFreezeDelayHavePassedEvent;

  bool _continueHasBeenUsedDuringThisMission;
  EDifficulty _currentDifficulty;

  public EDifficulty CurrentDifficulty
  {
    get { return _currentDifficulty; }
    set { _currentDifficulty = value; }
  }

  public float RescueTeamTimerRatio
  {
    get { return _rescueTeamTimer.timerRatio; }
  }

  public bool WaitingForRescueTeam
  {
    get { return _rescueTeamTimer.inTimer; }
  }

  public bool MissionIsFinished
  {
    get { return _hasAlreadyHandleVictoryOrGameOver; }
  }

  //
  // Wave
  //

  Dictionary<string, List<List<Wave>>> _patterns = new Dictionary<string, List<List<Wave>>>();
  /// <summary>
  /// Queue of waves still to launch. LaunchNextWave takes from the front and refills from the loop
  /// categories when the queue is empty; _patterns above caches the parsed waves of every pattern,
  /// per category.
  /// </summary>
  LinkedList<Wave> _waveList = new LinkedList<Wave>();

  /// <summary>
  /// The most recently launched wave; ACharacterHasDied passes it to notAnyoneLeft listeners.
  /// </summary>
  Wave currentWave;
  /// <summary>
  /// Raised when the last tracked enemy is removed; used by waves that wait for an empty field and
  /// by the continue flow's trip to the hut.
  /// </summary>
  public event Wave.TriggerNextWaveCallback notAnyoneLeft;
  public event Action newWaveHappened;

  /// <summary>
  /// Setting either flag to false stops timing, victory checks and wave updates in Update, but not
  /// the scene-ready logic or the timers, which run before the check.
  /// </summary>
  [NonSerialized]
  public bool WaveManagerRunning = true;

  [NonSerialized]
  public bool WaveManagerUpdateWave = true;

  /// <summary>
  /// Launched waves that found no free spawn point, oldest first; SpawnPointIsAvailable serves them
  /// as matching points free up.
  /// </summary>
  LinkedList<Wave> _waitingWaveList = new LinkedList<Wave>();
  HashSet<Wave> _activeWaves = new HashSet<Wave>();

  /// <summary>
  /// Waves leave and join _activeWaves through these lists at the end of Update, so the set is
  /// never changed while Update enumerates it, which would throw.
  /// </summary>
  List<Wave> _toBeRemovedWaves = new List<Wave>();
  List<Wave> _toBeAddedWaves = new List<Wave>();

  /// <summary>
  /// One set per spawn point type, all created in Awake, so a lookup by any type value finds a set;
  /// a HashSet ignores a point registered twice.
  /// </summary>
  Dictionary<SpawnPoint.ESpawnPointType, HashSet<SpawnPoint>> spawnPoints = new Dictionary<SpawnPoint.ESpawnPointType, HashSet<SpawnPoint>>();

  List<DestinationZone> _destinationZones = new List<DestinationZone>();

  bool _registeredOnExitScene;

  /// <summary>
  /// Seconds accumulated only on frames where waves are updated; logged with each launch.
  /// </summary>
  float _waveManagerUpdateTimer = 0;

  /// <summary>
  /// Starts at float.MaxValue, so the fast-frame test cannot pass on the first timed frame.
  /// </summary>
  float _previousFrameTime = float.MaxValue;

  bool _rescueTeamTimerEnd = false;
  bool _cameraAnimationEnd = false;

  public static bool ShowDebugLog = false;

  /// <summary>
  /// Unsubscribes from the exit event only if OnStartExitScene has not already done so, then clears
  /// the singleton and drops the spawn point handler. Removing with a new delegate works because
  /// delegates to the same method and target compare equal.
  /// </summary>
  void OnDestroy()
  {
    if (_registeredOnExitScene) OnStartExitScene();

    CavemenSingleton.WaveManagerInstance = null;
    SpawnPoint.spawnPointIsAvailableEvent -= new SpawnPoint.SpawnPointIsAvailable(SpawnPointIsAvailable);
  }

  void Awake()
  {
    // The singleton is set before the counter is raised because the counter's setter reaches the
    // manager through it.
    CavemenSingleton.WaveManagerInstance = this;
    CavemenSingleton.MenuFlow.StartExitInGameSceneEvent += new System.Action(OnStartExitScene);

    _registeredOnExitScene = true;
    Character.SomethingHappenToAnyCharacter += new Character.CharacterEventCallback(ACharacterHasDied);
    Crate.RewardHasBeenEarnedEvent += new Action<Crate, CratePattern.ERewardType, int>(ACrateRewardHasBeenEarned);

    NbDestinationZoneAndSpawnPointAwakenButNotStarted++;

    // Sets exist for every spawn point type before any point can register; registerASpawnPoint and
    // GetASpawnPoint index by type without checking for a missing key.
    foreach (SpawnPoint.ESpawnPointType type in Enum.GetValues(typeof(SpawnPoint.ESpawnPointType)))
    {
      spawnPoints[type] = new HashSet<SpawnPoint>();
    }

    SpawnPoint.spawnPointIsAvailableEvent += new SpawnPoint.SpawnPointIsAvailable(SpawnPointIsAvailable);

    int value;
    // A missing stored value counts as zero goodies earned in this level. Example: with a limit of
    // 3, a stored 2 gives true and a stored 3 gives false.
    if (!Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.General, "NumberOfEarnedWarGoodyIn" + LoadingSceneManager.CurrentLevelName, out value))
      value = 0;

    _maxNumberOfWarGoodyHasAlreadyBeenEarnedThisLevel = value < StaticGameData.maxNumberOfWarGoodyPerLevel;

    // Resets Wave's static counter for the new scene.
    Wave.WaveCounter = 0;
  }

  /// <summary>
  /// Undoes the subscriptions made in Awake and Start, with the hut checked for null first; the
  /// flag tells OnDestroy not to run this again.
  /// </summary>
  void OnStartExitScene()
  {
    Character.SomethingHappenToAnyCharacter -= new Character.CharacterEventCallback(ACharacterHasDied);
    Crate.RewardHasBeenEarnedEvent -= new Action<Crate, CratePattern.ERewardType, int>(ACrateRewardHasBeenEarned);
    if (CavemenSingleton.Hut != null) CavemenSingleton.Hut.onHittableDiedEvent -= new Action<Hittable>(HutHasDied);
    CavemenSingleton.MenuFlow.StartExitInGameSceneEvent -= new System.Action(OnStartExitScene);
    _registeredOnExitScene = false;
  }

  void Start()
  {
    // _useSponsoredWaves is true only when the build config's application type is exactly
    // "sponsored" or "premium"; it decides whether bonus pattern categories are queued.
    if (BuildConfigVariables.Instance != null
        && BuildConfigVariables.Instance.ContainsVariable("valbezo.application.type"))
    {
      string applicationType = BuildConfigVariables.Instance["valbezo.application.type"];

      _useSponsoredWaves =
          applicationType.Equals("sponsored") ||
          applicationType.Equals("premium") ?
          true : false;
    }
    else
    {
      Debug.LogWarning(
        "There is no \"valbezo.application.type\" in the BuildConfigVariables. Defaulting to false.");
      _useSponsoredWaves = false;
    }

    EMission missionToLaunch = EMission.E_MISSION_EASY;

    // A tutorial mission takes precedence over the mission chosen in MissionVariables; with
    // neither present, the easy mission is used.
    if (TutoManager.Instance != null &&
    TutoManager.Instance.MissionIsATuto)
    {
      missionToLaunch = EMission.E_MISSION_TUTO;
    }
    else if (MissionVariables.Instance != null)
    {
      missionToLaunch = MissionVariables.Instance.nextMission;
    }

    if (missions.Count <= 0)
    {
      Debug.LogError("[WaveManager] no mission defined at all!!!"); return;
    }
    else
    {
      // Falls back when the list is too short for the mission index. Example: with 2 missions and
      // E_MISSION_TUTO (2), 2 < 3, so the easy mission is used.
      if ((missions.Count > 0) && (missions.Count < (int)missionToLaunch + 1))
      {
        Debug.LogError(
            "[WaveManager] no mission defined for " +
            missionToLaunch +
            " defaulting to " + WaveManager.EMission.E_MISSION_EASY);
        missionToLaunch = EMission.E_MISSION_EASY;
      }
    }

    // missionType is written back, so the selected entry reports the mission it was chosen for
    // even if its serialized value differs.
    _currentMission = missions[(int)missionToLaunch];
    _currentMission.missionType = missionToLaunch;

    _poolManager = GetComponent<CharacterPoolManager>();
    // Patterns are loaded before the start categories are queued, because queuing looks each
    // category up in the cache.
    _poolManager.AddOverridableCharacterAttributes(CharacterOverridedAttributes, missionToLaunch);

    LoadAllPatternsNeededForTheCurrentMission();
    AddPatternCategoryListToTheWaveList(_currentMission.startWavePatternCategories);

    // Hut condition
    CavemenSingleton.Hut.onHittableDiedEvent += new Action<Hittable>(HutHasDied);

    _rescueTeamTimer.Init();

    // Lowering the counter last means this object cannot arm the scene-ready timing before its own
    // setup is done.
    NbDestinationZoneAndSpawnPointAwakenButNotStarted--;
  }

  void Update()
  {
    if (_timeAccuBeforeSceneIsReady >= 0)
    {
      float deltaTime = Time.deltaTime;
      _timeAccuBeforeSceneIsReady += deltaTime;
      // The scene counts as ready after 10 seconds at most, or after 2 seconds once two
      // consecutive frames each took 0.07 s or less. Example: at about 0.017 s per frame it fires
      // on the first frame reaching 2 s; with 0.1 s frames it waits the full 10 s.
      if (_timeAccuBeforeSceneIsReady >= 10f || _timeAccuBeforeSceneIsReady >= 2f && deltaTime <= 0.07f && _previousFrameTime <= 0.07f)
      {
        _timeAccuBeforeSceneIsReady = -1f;

        // Scripted missions wait for an explicit LaunchWave. Otherwise the first wave is launched
        // with a null sender, which marks a manual launch.
        if (TutoManager.Instance != null && TutoManager.Instance.MissionIsScripted)
        {
          Debug.Log(
 "[WaveManager] The mission is " +
          CurrentMissionType +
          " waiting for a manual launch because of a tuto mission TutoManager.");
          _isWaitingForManualNexWave = true;
        }
        else
        {
          Debug.Log(
 "[WaveManager] The mission is " +
          CurrentMissionType +
          " launching the first wave right away.");
          LaunchNextWave(null);
        }

        _sceneIsReady = true;

        if (SceneIsReadyEvent != null)
        {
          SceneIsReadyEvent();
        }

        if (LateSceneIsReadyEvent != null)
        {
          LateSceneIsReadyEvent();
        }
      }

      _previousFrameTime = deltaTime;
    }

    // The rescue timer only ticks in continue mode, and the freeze timer, started by the continue
    // that ends it, ticks after it. Both tick even when the wave update below is skipped.
    if (CavemenSingleton.InGameFlow.InContinueMode)
    {
      _rescueTeamTimer.Update();
    }
    _freezeAfterContinue.Update();


    // Everything below runs only in game and with both manager flags on.
    if (!CavemenSingleton.InGameFlow.InGame || !WaveManagerRunning || !WaveManagerUpdateWave) return;

    _waveManagerUpdateTimer += Time.deltaTime;

    // A true result means the mission is over or frozen, so waves are not updated this frame.
    if (CheckVictoryConditions()) { return; }

    foreach (Wave wave in _activeWaves)
    {
      wave.Update();
    }

    // Removals are applied before additions, so a wave scheduled for both in the same frame stays
    // active.
    foreach (Wave wave in _toBeRemovedWaves)
    {
      _activeWaves.Remove(wave);
    }

    _toBeRemovedWaves.Clear();

    foreach (Wave wave in _toBeAddedWaves)
    {
      _activeWaves.Add(wave);
    }

    _toBeAddedWaves.Clear();
  }

  private void HutHasDied(Hittable Hut)
  {
    // Copies the hut's IsAlive; on the next frame CheckVictoryConditions turns false into a
    // defeat.
    _hutIsAlive = Hut.IsAlive;
  }

  private bool CheckVictoryConditions()
  {
    // Returns true, which skips wave updates, while the outcome is already handled or the
    // post-continue freeze flag is set. Hut death is checked before any win condition, so losing
    // the hut on the same frame as a win counts as a defeat.
    if (_hasAlreadyHandleVictoryOrGameOver || _frozenAfterContinue) return true;

    if (!_hutIsAlive)
    {
      HandleVictoryOrGameOver(false);
      return true;
    }
    else
    {
      switch (_currentMission.victoryCondition)
      {
        case EVictoryCondition.E_VICTORY_CONDITION_COLLECTED_MONEY:
          break;

        case EVictoryCondition.E_VICTORY_CONDITION_TIME:
          if (CavemenSingleton.ScoreManagerInstance.MissionTime >= _currentMission.victoryConditionAmount)
          {
            HandleVictoryOrGameOver(true);
            return true;
          }
          break;

        case EVictoryCondition.E_VICTORY_CONDITION_END_START_WAVE:
          // Needs both the last start wave launched, which LaunchNextWave sets when the queue runs
          // dry, and no tracked enemies left.
          if (_lastWaveHasBeenLaunched && activeEnemies.Count == 0)
          {
            HandleVictoryOrGameOver(true);
            return true;
          }
          break;
      }
    }
    return false;
  }

  /// <summary>
  /// Surrender skips the rescue timer and fires the final events right away with a defeat.
  /// </summary>
  public void SurrenderMission()
  {
    CavemenSingleton.InGameFlow.GameOver();
    _victory = false;

    if (MissionHasBeenSurrendered != null) { MissionHasBeenSurrendered(); }
    HandleReallyVictoryOrGameOver();
  }

  public void HandleVictoryOrGameOverDebug(bool victory)
  {
    HandleVictoryOrGameOver(victory);
  }

  /// <summary>
  /// Defeat does not end play here: it starts the rescue timer and continue mode, and the final
  /// events come later from HandleReallyVictoryOrGameOver. Victory ends play at once, and this
  /// method does not fire the MissionHasReally events for it.
  /// </summary>
  private void HandleVictoryOrGameOver(bool victory)
  {
    _victory = victory;
    _hasAlreadyHandleVictoryOrGameOver = true;

    if (MissionHasFinishedEvent != null) MissionHasFinishedEvent(victory, _currentDifficulty);

    if (victory)
    {
      // We have finish to do gameplay thing, we will start to do GUI thingy thing.
      CavemenSingleton.InGameFlow.GameOver();
    }
    else
    {
      LaunchTimerContinue();
    }
  }

  /// <summary>
  /// Runs when the rescue timer expires and unsubscribes itself, so a later restart of the timer
  /// does not call it twice.
  /// </summary>
  void HandleRescueTeamEndTimer()
  {
    _rescueTeamTimerEnd = true;
    _rescueTeamTimer.timerEndedEvent -= new GameplayTimer.TimerEndedHandler(HandleRescueTeamEndTimer);

    if (RescueTeamHasFinishedEvent != null) RescueTeamHasFinishedEvent(_victory, _currentDifficulty);

    HandleRescueTeamEndTimerOrCameraAnimationEnd();
  }

  void HandleCameraAnimationEnd()
  {
    _cameraAnimationEnd = true;
    HandleRescueTeamEndTimerOrCameraAnimationEnd();
  }

  /// <summary>
  /// The final events fire only if the rescue timer has ended and the mission is still marked
  /// finished; the camera flag on its own does not pass this check.
  /// </summary>
  void HandleRescueTeamEndTimerOrCameraAnimationEnd()
  {
    if (_rescueTeamTimerEnd && _hasAlreadyHandleVictoryOrGameOver)
      HandleReallyVictoryOrGameOver();
  }

  /// <summary>
  /// Stops the rescue timer without firing RescueTeamHasFinishedEvent or the final events, but
  /// marks the timer as ended, so a later camera-end call passes the timer half of the check.
  /// </summary>
  public void StopContinueTimerAndSubscribe()
  {
    _rescueTeamTimer.timerEndedEvent -= new GameplayTimer.TimerEndedHandler(HandleRescueTeamEndTimer);
    _rescueTeamTimer.Stop();
    _rescueTeamTimerEnd = true;
  }

  /// <summary>
  /// Listeners of the early event are invoked before the regular ones.
  /// </summary>
  void HandleReallyVictoryOrGameOver()
  {
    if (MissionHasReallyFinishedEarlyEvent != null) MissionHasReallyFinishedEarlyEvent(_victory, _currentDifficulty);
    if (MissionHasReallyFinishedEvent != null) MissionHasReallyFinishedEvent(_victory, _currentDifficulty);
  }

  /// <summary>
  /// Both completion flags are reset, so a previous defeat's state cannot pass the final-events
  /// check.
  /// </summary>
  private void LaunchTimerContinue()
  {
    _rescueTeamTimerEnd = false;
    _cameraAnimationEnd = false;

    _rescueTeamTimer.timerEndedEvent += new GameplayTimer.TimerEndedHandler(HandleRescueTeamEndTimer);
    _rescueTeamTimer.StartTimer();

    CavemenSingleton.InGameFlow.ContinueMode();

    if (RescueTeamHasStartedEvent != null) RescueTeamHasStartedEvent(_victory, _currentDifficulty);
  }

  /// <summary>
  /// Only valid after a non-tutorial defeat. It swaps the rescue timer for the freeze timer and
  /// sends every tracked enemy to the continue controller. The hut is resurrected once the field is
  /// empty, which waits for notAnyoneLeft if enemies remain.
  /// </summary>
  public void Continue()
  {
    if (!_hasAlreadyHandleVictoryOrGameOver)
    {
      Debug.LogError("[WaveManager] You are trying to continue an unfinished mission!");
      return;
    }

    if (_victory)
    {
      Debug.LogError("[WaveManager] You are trying to continue a victorious mission!");
      return;
    }

    if (TutoManager.Instance != null &&
    TutoManager.Instance.MissionIsNotLoosable)
    {
      Debug.LogError("[WaveManager] You are trying to continue a tutorial mission!");
      return;
    }

    CavemenSingleton.InGameFlow.ContinueAfterGameOver();

    _rescueTeamTimer.Stop();
    _rescueTeamTimer.timerEndedEvent -= new GameplayTimer.TimerEndedHandler(HandleRescueTeamEndTimer);
    _freezeAfterContinue.timerEndedEvent += new GameplayTimer.TimerEndedHandler(ContinueFreezeHasEnded);
    _freezeAfterContinue.StartTimer();

    CavemenSingleton.ContinueDeckInstance.HandleContinueDeck();

    _continueHasBeenUsedDuringThisMission = true;

    // The continue count is raised only when ContinueHasBeenUsedEvent has listeners.
    if (ContinueHasBeenUsedEvent != null)
    {
      _nbContinueshasNeeded++;
      ContinueHasBeenUsedEvent();
    }

    // Enemies are not removed here; they stay tracked until their death or end-of-path event
    // returns them to the pool.
    foreach (GameObject ennemy in ActiveEnnemies)
    {
      ennemy.GetComponent<Character>().controller.SetNextController<CharacterControllerDiedAndContinue>();
    }

    if (ActiveEnnemies.Count > 0)
    {
      notAnyoneLeft += new Wave.TriggerNextWaveCallback(GoToHutForContinue);
    }
    else
    {
      GoToHut();
    }
  }

  private void GoToHutForContinue(Wave sender)
  {
    // Unsubscribes itself, so it runs only for the first empty-field signal.
    notAnyoneLeft -= new Wave.TriggerNextWaveCallback(GoToHutForContinue);

    GoToHut();
  }

  private void GoToHut()
  {
    CavemenSingleton.CameraControllerInstance.GetComponent<TouchInputController>().EnableCameraInputs(true);
    CavemenSingleton.CameraControllerInstance.GoToHut(ResurrectHut);
  }

  /// <summary>
  /// Clearing the finished flag reopens CheckVictoryConditions, so the same mission can end again.
  /// </summary>
  private void ResurrectHut()
  {
    CavemenSingleton.Hut.ResurectWithRatio(1.0f);
    _hutIsAlive = CavemenSingleton.Hut.IsAlive;

    // hack for invicible state
    _hasAlreadyHandleVictoryOrGameOver = false;
  }

  /// <summary>
  /// Runs once per continue: it unsubscribes itself, notifies listeners, clears the freeze flag and
  /// stops the rescue team effects.
  /// </summary>
  private void ContinueFreezeHasEnded()
  {
    _freezeAfterContinue.timerEndedEvent -= new GameplayTimer.TimerEndedHandler(ContinueFreezeHasEnded);
    if (ContinueHasBeenUsedAndFreezeDelayHavePassedEvent != null) ContinueHasBeenUsedAndFreezeDelayHavePassedEvent();

    _frozenAfterContinue = false;

    RescueTeam.Instance.StopFx();
  }

  // Wave Section
  //

  public void LaunchWave()
  {
    // Public manual launch; the null sender skips all sender unsubscription and clears the
    // manual-wait flag.
    LaunchNextWave(null);
  }

  /// <summary>
  /// Counts launch attempts, including calls that end up launching no wave.
  /// </summary>
  int _waveIndex;
  private void LaunchNextWave(Wave sender)
  {
    Debug.Log("Next Wave " + _waveIndex + " : " + _waveManagerUpdateTimer + ". Difficulty: " + CavemenSingleton.DifficultyManager.CurrentDifficulty);
    _waveIndex++;
    _firstWaveHasBeenLaunched = true;

    // Unsubscribes the launcher from whichever event triggered it. For a not-anyone-left wave,
    // WaitForNoOneLeft may have called this directly without subscribing, and removing a handler
    // that is not there does nothing.
    if (sender != null)
    {
      if (sender.nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT)
      {
        notAnyoneLeft -= new Wave.TriggerNextWaveCallback(LaunchNextWave);
      }
      else if (sender.nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_MANUAL)
      {
        Debug.LogError("[WaveManager] A wave is triggering a manual condition! Should not happen!");
      }
      else
      {
        sender.TriggerEvent -= new Wave.TriggerNextWaveCallback(LaunchNextWave);
      }

      if (currentWave.CanBeDisposed) { _toBeRemovedWaves.Add(sender); }
    }
    else
    {
      if (_isWaitingForManualNexWave) _isWaitingForManualNexWave = false;
    }

    // An empty queue either ends the start waves for END_START_WAVE missions, with no wave
    // launched, or is refilled from the loop categories, each pass drawing a fresh random pattern
    // per category.
    if (_waveList.Count <= 0)
    {
      if (_currentMission.victoryCondition == EVictoryCondition.E_VICTORY_CONDITION_END_START_WAVE)
      {
        _lastWaveHasBeenLaunched = true;
        return;
      }
      else
      {
        AddPatternCategoryListToTheWaveList(_currentMission.loopWavePatternCategories);
      }
    }

    // Reached when the loop categories add nothing, such as an empty loop list or only bonus
    // categories in a non-sponsored build.
    if (_waveList.First == null)
    {
      Debug.LogWarning("[Wave] Something is wrong with waves, empty list"); return;
    }

    Wave wave = _waveList.First.Value; _waveList.RemoveFirst();
    // The wave joins _activeWaves at the end of Update, not immediately.
    _toBeAddedWaves.Add(wave);

    wave.WaveEndEvent += new Wave.WaveEndCallback(WaveIsFinished);

    // Not-anyone-left waves first go through WaitForNoOneLeft. Manual waves subscribe nothing and
    // wait for LaunchWave, and any other condition launches the next wave straight from the wave's
    // trigger.
    if (wave.nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT)
    {
      wave.TriggerEvent += new Wave.TriggerNextWaveCallback(WaitForNoOneLeft);
    }
    else if (wave.nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_MANUAL)
    {
      _isWaitingForManualNexWave = true;
    }
    else
    {
      wave.TriggerEvent += new Wave.TriggerNextWaveCallback(LaunchNextWave);
    }

    currentWave = wave;

    // With no free matching point, the wave is parked and started anyway, and its spawn reports
    // are logged as unspawned characters until a point is found.
    SpawnPoint sp = GetASpawnPoint(currentWave.preferedSpawnPointOrder, currentWave.characterClass);

    if (sp != null)
    {
      sp.SpawnWave(currentWave);
    }
    else
    {
      _waitingWaveList.AddLast(currentWave);
      currentWave.WaveSpawnEvent += new Wave.WaveSpawnCallback(characterInWaitingPool);
      currentWave.WaveEndEvent += new Wave.WaveEndCallback(characterInWaitingPoolHasFinished);
    }

    currentWave.Start();

    if (newWaveHappened != null) newWaveHappened();
  }

  /// <summary>
  /// If enemies remain, the next launch waits for the last one to be removed; otherwise it happens
  /// now.
  /// </summary>
  private void WaitForNoOneLeft(Wave sender)
  {
    if (activeEnemies.Count > 0)
      notAnyoneLeft += new Wave.TriggerNextWaveCallback(LaunchNextWave);
    else
      LaunchNextWave(sender);
  }

  /// <summary>
  /// Scans types in preference order and returns the first FREE point whose class matches, or null.
  /// Example: with order [A, B], where A holds only free points of another class and B has one free
  /// matching point, B's point is returned. Within one type the pick follows HashSet order, which
  /// is unspecified.
  /// </summary>
  private SpawnPoint GetASpawnPoint(List<SpawnPoint.ESpawnPointType> spawnPointTypeOrder, Character.ECharacterClass typeOfSpawnPoint)
  {
    SpawnPoint sp = null;
    // Stays true only if every scanned point was busy; only the debug log reads it.
    bool allBusy = true;
    foreach (SpawnPoint.ESpawnPointType type in spawnPointTypeOrder)
    {
      HashSet<SpawnPoint> spSet = spawnPoints[type];
      foreach (SpawnPoint spawnPoint in spSet)
      {
        if (allBusy && spawnPoint.SpawnPointState == SpawnPoint.ESpawnPointState.FREE)
          allBusy = false;

        if (spawnPoint.SpawnPointState == SpawnPoint.ESpawnPointState.FREE && spawnPoint.CharacterClass == typeOfSpawnPoint)
        {
          sp = spawnPoint;
          break;
        }
      }
      if (sp != null) break;
    }

    if (ShowDebugLog)
    {
      if (allBusy)
        Debug.Log("All spawn point are busy!");
      LogSpawnPointState(spawnPointTypeOrder);
    }

    return sp;
  }

  private void LogSpawnPointState(List<SpawnPoint.ESpawnPointType> spawnPointTypeOrder)
  {
    foreach (SpawnPoint.ESpawnPointType type in spawnPointTypeOrder)
    {
      HashSet<SpawnPoint> spSet = spawnPoints[type];
      foreach (SpawnPoint spawnPoint in spSet)
        Debug.Log("Spawn Point " + spawnPoint + " state: " + spawnPoint.SpawnPointState + ". Current Wave: " + spawnPoint.CurrentWave);
    }
  }

  /// <summary>
  /// Schedules removal through the deferred list instead of changing _activeWaves directly.
  /// </summary>
  private void WaveIsFinished(Wave sender)
  {
    sender.WaveEndEvent -= new Wave.WaveEndCallback(WaveIsFinished);

    if (sender.CanBeDisposed) { _toBeRemovedWaves.Add(sender); }
  }

  /// <summary>
  /// Serves at most one waiting wave per freed point: the oldest whose class matches. Finished
  /// waves are dropped first so they are never spawned, and the logging handlers are removed
  /// because the wave now has a point.
  /// </summary>
  private void SpawnPointIsAvailable(SpawnPoint sp)
  {
    CleanWaitingList();

    if (_waitingWaveList.Count > 0)
    {
      Wave wave = _waitingWaveList.FirstOrDefault(w => w.characterClass == sp.CharacterClass);
      if (wave != null)
      {
        wave.WaveSpawnEvent -= new Wave.WaveSpawnCallback(characterInWaitingPool);
        wave.WaveEndEvent -= new Wave.WaveEndCallback(characterInWaitingPoolHasFinished);

        sp.SpawnWave(wave);
        _waitingWaveList.Remove(wave);
      }
    }
  }

  private void CleanWaitingList()
  {
    // This local list hides the field of the same name and is separate from the Update removal
    // list. Collecting first avoids changing the LinkedList while enumerating it.
    List<Wave> _toBeRemovedWaves = new List<Wave>();
    foreach (Wave wave in _waitingWaveList)
    {
      if (wave.Finished)
        _toBeRemovedWaves.Add(wave);
    }

    foreach (Wave wave in _toBeRemovedWaves)
      _waitingWaveList.Remove(wave);
  }

  /// <summary>
  /// Each included category adds every wave of one randomly chosen pattern, in order, built with
  /// the category's template, character type and description. Random.Range with ints excludes the
  /// upper bound, so indices run from 0 to Count - 1.
  /// </summary>
  private void AddPatternCategoryListToTheWaveList(List<WavePatternCategory> patternCategoryList)
  {
    foreach (WavePatternCategory pattern in patternCategoryList)
    {
      if (pattern.bonusPattern && !_useSponsoredWaves)
        continue;

      string wavePatternCategory = pattern.category;
      Character.ECharacterType waveCharacterType = pattern.characterType;
      List<List<Wave>> patternCategory = _patterns[wavePatternCategory];
      // We can have multiple pattern inside a WavePatternCategory
      List<Wave> pattern2 = patternCategory[UnityEngine.Random.Range(0, patternCategory.Count)];
      // So we choose a WavePattern "randomly" here
      foreach (Wave wave in pattern2)
      {
        _waveList.AddLast(new Wave(wave, pattern.spawnAndDestinationTemplate, waveCharacterType, pattern));
      }
    }
  }

  /// <summary>
  /// True for the basic and speedy kamikaze types in their normal, elite and super tiers.
  /// </summary>
  private bool IsKamikaze(WavePatternCategory patternCategoryDesc)
  {
    return
        (
            patternCategoryDesc.characterType == Character.ECharacterType.E_BASIC_KAMIKAZE ||
            patternCategoryDesc.characterType == Character.ECharacterType.E_BASIC_KAMIKAZE_ELITE ||
            patternCategoryDesc.characterType == Character.ECharacterType.E_BASIC_KAMIKAZE_SUPER ||
            patternCategoryDesc.characterType == Character.ECharacterType.E_SPEEDY_KAMIKAZE ||
            patternCategoryDesc.characterType == Character.ECharacterType.E_SPEEDY_KAMIKAZE_ELITE ||
            patternCategoryDesc.characterType == Character.ECharacterType.E_SPEEDY_KAMIKAZE_SUPER
        );
  }

  /// <summary>
  /// Builds _patterns: for each distinct category the mission names, the parsed waves of every
  /// matching file in the resource list, one inner list per file.
  /// </summary>
  private void LoadAllPatternsNeededForTheCurrentMission()
  {
    HashSet<string> fullWavePatternCategoryNameSet = new HashSet<string>();
    foreach (WavePatternCategory patternCategoryDesc in _currentMission.startWavePatternCategories)
    {
      fullWavePatternCategoryNameSet.Add(patternCategoryDesc.category);
    }
    foreach (WavePatternCategory patternCategoryDesc in _currentMission.loopWavePatternCategories)
    {
      fullWavePatternCategoryNameSet.Add(patternCategoryDesc.category);
    }

    if (fullWavePatternCategoryNameSet.Count == 0)
    {
      Debug.LogError("[WaveManager] No patterns for this mission!"); return;
    }

    string directoryPath = fullWavePatternCategoryNameSet.First();
    // The index just past the third '/' of the first category name. This many characters are cut
    // from every file path to make it relative for Resources.Load, so all categories must share
    // their first three segments. Example: "a/b/c/d" has slashes at 1, 3 and 5, giving 6, so
    // "a/b/c/d/e" becomes "d/e".
    int resourcesPathPrefixLength = directoryPath.IndexOf('/', directoryPath.IndexOf('/', directoryPath.IndexOf('/') + 1) + 1) + 1;

    UnityEngine.Object tf = Resources.Load("Waves/WavePatterns/WavePatternList");
    FileNameList newFoldersList = (FileNameList)tf;
    // Without the list file, _patterns stays empty, and a later lookup in
    // AddPatternCategoryListToTheWaveList throws KeyNotFoundException.
    if (newFoldersList == null)
    {
      // No pattern so bay bye
      return;
    }

    foreach (string wavePatternCategory in fullWavePatternCategoryNameSet)
    {
      string sDirectoryPath = wavePatternCategory;
      List<List<Wave>> patternCategory = new List<List<Wave>>();
      List<string> allPatterns = newFoldersList.fileNameList.FindAll(
        delegate(string s)
        {
          // The trailing slash stops a category from matching a sibling folder whose name only
          // starts with the same text.
          return s.StartsWith(sDirectoryPath + "/");
        }
      );
      foreach (string patternAssetPathWithCapital in allPatterns)
      {
        // Backslashes become '/' before the prefix is cut.
        string patternAssetPath = patternAssetPathWithCapital.Replace("\\", "/");
        patternAssetPath = patternAssetPath.Substring(resourcesPathPrefixLength);
        UnityEngine.Object obj = Resources.Load(patternAssetPath);
        WavePattern waveContainer = (WavePattern)obj;
        List<Wave> parsedWaves = new List<Wave>();
        // A missing asset still adds an empty wave list, which can be picked and then queues
        // nothing.
        if (waveContainer)
        {
          foreach (WaveConstructor wave in waveContainer.waveList)
          {
            parsedWaves.Add(Wave.FromWaveConstructor(wave));
          }
        }
        else
        {
          Debug.LogWarning("[Wave] pattern undefined ");
        }
        patternCategory.Add(parsedWaves);
      }
      // Names come from a HashSet, so Add never meets a duplicate key.
      _patterns.Add(sDirectoryPath, patternCategory);

      // Will improve the memory usage but might be slow
      Resources.UnloadUnusedAssets();
    }
  }

  // SpawnPoints and ShootZone Section
  ///

  public void registerADestinationZone(DestinationZone dz)
  {
    // Zones and spawn points register each other in both methods, so every spawn point knows every
    // zone whatever the order of registration.
    _destinationZones.Add(dz);

    foreach (HashSet<SpawnPoint> zone in spawnPoints.Values)
    {
      foreach (SpawnPoint sp in zone)
      {
        sp.registerADestinationZone(dz);
      }
    }
  }

  public void registerASpawnPoint(SpawnPoint sp)
  {
    spawnPoints[sp.SpawnPointType].Add(sp);

    foreach (DestinationZone dz in _destinationZones)
    {
      sp.registerADestinationZone(dz);
    }
  }

  // Character Section
  //

  public GameObject GetACharacter(Character.ECharacterType eCharacterType)
  {
    // An empty pool yields null, which is returned untracked; a non-null instance stays tracked
    // with its pool until ACharacterHasDied returns it.
    Pool pool = _poolManager.GetPool(eCharacterType);

    GameObject instance = pool.GetInstance();

    if (instance != null)
    {
      activeEnemies.Add(instance, pool);
    }

    return instance;
  }

  private void ACharacterHasDied(GameObject character, Character.ECharacterEventType eEventType)
  {
    // Only tracked instances and only the final death or end-of-path events are handled; other
    // event types leave the character active.
    if (activeEnemies.ContainsKey(character))
    {
      if (eEventType == Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED || eEventType == Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END)
      {
        character.GetComponent<Character>().controller.SetNextController(null);

        character.GetComponent<Character>().EnnemyRenderer.enabled = false;

        // The controller is cleared, the renderer hidden and the object moved far away before it
        // goes back to its pool. The pool is read from the dictionary before the entry is removed.
        character.transform.position = new Vector3(1000, 1000, 1000);

        activeEnemies[character].DisposeInstance(character);
        activeEnemies.Remove(character);

        // Fires only on the transition to zero, passing the latest launched wave.
        if (activeEnemies.Count == 0)
        {
          if (notAnyoneLeft != null)
            notAnyoneLeft(currentWave);
        }
      }
    }
  }

  private void ACrateRewardHasBeenEarned(Crate sender, CratePattern.ERewardType eRewardType, int amount)
  {
    // Each war goody raises the stored per-level count by one and recomputes the limit flag.
    // Example: with a limit of 3, a stored 2 becomes 3, and 3 < 3 is false, so CanGiveAWarGoody
    // turns false.
    if (eRewardType == CratePattern.ERewardType.REWARD_TYPE_WAR_GOODIES)
    {
      _aWarGoodyHasAlreadyBeenEarnedThisMission = true;

      int warGoodyNumber;

      if (!Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.General, "NumberOfEarnedWarGoodyIn" + LoadingSceneManager.CurrentLevelName, out warGoodyNumber))
        warGoodyNumber = 0;

      ++warGoodyNumber;
      Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.General, "NumberOfEarnedWarGoodyIn" + LoadingSceneManager.CurrentLevelName, warGoodyNumber);
      _maxNumberOfWarGoodyHasAlreadyBeenEarnedThisLevel = warGoodyNumber < StaticGameData.maxNumberOfWarGoodyPerLevel;
    }
  }

  /// <summary>
  /// Draws a wire sphere at each registered spawn point and destination zone, with a line back to
  /// the manager; only registered ones are drawn.
  /// </summary>
  void OnDrawGizmosSelected()
  {
    foreach (HashSet<SpawnPoint> spSet in spawnPoints.Values)
    {
      foreach (SpawnPoint sp in spSet)
      {
        Gizmos.color = gizmoSpawnPointRayColor;
        Vector3 spPos = sp.transform.position;
        Gizmos.DrawWireSphere(spPos, gizmoSphereSize);
        Gizmos.DrawLine(transform.position, spPos);
      }
    }

    foreach (DestinationZone dz in _destinationZones)
    {
      Gizmos.color = gizmoDestinationZoneRayColor;
      Vector3 dzPos = dz.transform.position;
      Gizmos.DrawWireSphere(dzPos, gizmoSphereSize);
      Gizmos.DrawLine(transform.position, dzPos);
    }
  }

  static Color gizmoSpawnPointRayColor = new Color(0.5f, 1.5f, 0f, 1f);
  static Color gizmoDestinationZoneRayColor = new Color(1.5f, 0.5f, 0f, 1f);
  static float gizmoSphereSize = 1f;

  void OnDrawGizmos()
  {
    Gizmos.DrawIcon(transform.position, "WaveManager.png", false);
  }

  /// <summary>
  /// Detaches the unspawned-character logging once a parked wave ends.
  /// </summary>
  private void characterInWaitingPoolHasFinished(Wave sender)
  {
    sender.WaveSpawnEvent -= characterInWaitingPool;
    sender.WaveEndEvent -= characterInWaitingPoolHasFinished;
  }

  /// <summary>
  /// Each character the wave reports is logged as unspawned for lack of a spawn point.
  /// </summary>
  private void characterInWaitingPool(Wave sender, int nbChar)
  {
    for (int i = 0; i < nbChar; i++)
      characterNotSpawned(sender, ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_NO_SPAWNPOINT);
  }

  /// <summary>
  /// Public so other code can report failures; does nothing unless showDebugLogForNoSpawnReason is
  /// set on the component.
  /// </summary>
  public void characterNotSpawned(object sender, ENotSpawnedCause because)
  {
    if (showDebugLogForNoSpawnReason == false)
      return;

    switch (because)
    {
      case ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_EMPTY_POOL:
        Debug.Log("A character has not been spawned because its pool is empty ( from " + sender + " ).");
        break;

      case ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_NO_SHOOTZONE:
        Debug.Log("A character has not been spawned because no shoot zone has been found for him ( from " + sender + " ).");
        break;

      case ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_NO_SPAWNPOINT:
        Debug.Log("A character has not been spawned because its wave has not been assign a spawn point.");
        break;
    }
  }
}
