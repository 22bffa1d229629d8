using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds the in-game scene in code, as loading the scene file would, and prints what happens in it.
/// One partial class over several files, each filled by the helper owning that area:
/// - this file (mission flow): options, Build(), Output/Log, ManagersObject, SpawnPoints,
///   Waves (WaveManager + CharacterPoolManager), the mission descriptions, DifficultyManager,
///   CavemenInGameFlow/MenuFlow, TutoManager, ContinueDeck, RescueTeam, HookFlowOutput;
/// - BuildGridAndPaths (enemies' file): Grid, Paths, Zones (the DestinationZone/ShootZone on each
///   path's object, in path order), Camera, the other grid/camera/effect managers;
/// - BuildHutAndBunker (damage's file): HutObject, BunkerObject and the HUD;
/// - BuildPowers (powers' file), BuildLootAndMissions (loot's file);
/// - BuildEnemyPrefabs (enemies' file): CharacterPrefabs, one prefab (Host.Prefab) per character type
///   used by the missions; the pools are made from them here.
/// The flow object is created before every partial, so that components reaching
/// CavemenSingleton.InGameFlow/MenuFlow in their Awake find them.
/// </summary>
public partial class InGameSceneBuilder
{
  // Options
  public WaveManager.EMission Mission = WaveManager.EMission.E_MISSION_EASY;
  public int Difficulty = 1;
  public int Seed = 1;
  public bool AutomaticDefence = true;

  // Shared objects (see the summary for who fills which)
  public GameObject ManagersObject;
  public GameObject HutObject, BunkerObject;
  public HexagonalGrid Grid;
  public List<HexagonalPath> Paths = new List<HexagonalPath>();
  public List<DestinationZone> Zones = new List<DestinationZone>();
  public Camera Camera;
  public WaveManager Waves;
  public Dictionary<Character.ECharacterType, GameObject> CharacterPrefabs = new Dictionary<Character.ECharacterType, GameObject>();
  public List<SpawnPoint> SpawnPoints = new List<SpawnPoint>();
  public CavemenInGameFlow Flow;
  public MenuFlow Menu;
  public TutoManager Tuto;
  // The menu level that the HUD's exit loads.
  public MenuSceneBuilder MainMenu;

  // Mission tuning: seconds of the rescue countdown, of the TIME victory, enemies per pool.
  public float RescueCountdown = 10f;
  public int EasyMissionSeconds = 150;
  public int PoolSize = 12;

  // What HookFlowOutput has seen of the mission.
  public int WavesLaunched;
  public int EnemiesSpawned;
  public int EnemiesKilled;
  public bool SceneReady;
  public bool MissionFinished;
  public bool MissionReallyFinished;
  public bool Victory;
  public string Outcome = "none";

  public Action<string> Output = Console.WriteLine;

  public void Log(string text)
  {
    if (Output != null)
    {
      Output("[t=" + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + text);
    }
  }

  partial void BuildGridAndPaths();
  partial void BuildHutAndBunker();
  partial void BuildPowers();
  partial void BuildLootAndMissions();
  partial void BuildEnemyPrefabs();
  partial void HookEnemyOutput();
  partial void HookDamageOutput();
  partial void HookPowerOutput();
  partial void HookLootAndMissionOutput();

  public const string LevelName = "InGame";

  public void Build()
  {
    UnityEngine.Random.seed = Seed;
    MainMenu = MenuSceneBuilder.RegisterLevel();
    // A scene torn down before its first frame never started its spawn points, zones and wave
    // manager, so their share of the static readiness count is still raised: this scene counts
    // from zero.
    typeof(WaveManager).GetField("_nbShootZoneAndSpawnPointAwakenButNotStarted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
    // Loaded as a level, so that trying the mission again loads it anew.
    Application.RegisterLevel(LevelName, BuildScene);
    Application.LoadLevel(LevelName);
    Hook();
  }

  // The scene whose events are printed.
  private WaveManager _hookedWaves;

  private void Hook()
  {
    _hookedWaves = Waves;
    UnhookFlowOutput();
    HookFlowOutput();
    HookEnemyOutput();
    HookDamageOutput();
    HookPowerOutput();
    HookLootAndMissionOutput();
  }

  private void BuildScene()
  {
    // A level loaded anew (the pause panel's try again) is a new run, counted from zero.
    Paths.Clear();
    Zones.Clear();
    SpawnPoints.Clear();
    CharacterPrefabs.Clear();
    WavesLaunched = EnemiesSpawned = EnemiesKilled = _lootDrops = 0;
    SceneReady = MissionFinished = MissionReallyFinished = Victory = false;
    Outcome = "none";
    ManagersObject = new GameObject("Managers");
    BuildFlow();
    BuildGridAndPaths();
    BuildHutAndBunker();
    BuildPowers();
    BuildLootAndMissions();
    BuildEnemyPrefabs();
    BuildSpawnPoints();
    BuildWaves();
    BuildMissionManagers();
  }

  public const string PatternFolder = "Assets/Data/Resources/Waves/WavePatterns/";

  private void BuildFlow()
  {
    GameObject flowObject = new GameObject("InGameFlow");
    Flow = flowObject.AddComponent<CavemenInGameFlow>();
    Host.Set(Flow, "_startState", CavemenInGameFlow.E_INGAME_STATE.INGAME);
    Menu = flowObject.AddComponent<MenuFlow>();
  }

  /// <summary>
  /// Two spawn points for the light class (left and right) and one for the heavy class (centre),
  /// behind the far end of the field.
  /// </summary>
  private void BuildSpawnPoints()
  {
    SpawnPoints.Add(NewSpawnPoint("SpawnPointLightLeft", new Vector3(-8f, 0f, 30f), SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_LEFT, Character.ECharacterClass.E_CHARACTER_CLASS_LIGHT));
    SpawnPoints.Add(NewSpawnPoint("SpawnPointLightRight", new Vector3(8f, 0f, 30f), SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_RIGHT, Character.ECharacterClass.E_CHARACTER_CLASS_LIGHT));
    SpawnPoints.Add(NewSpawnPoint("SpawnPointHeavyCenter", new Vector3(0f, 0f, 32f), SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_CENTER, Character.ECharacterClass.E_CHARACTER_CLASS_HEAVY));
  }

  private SpawnPoint NewSpawnPoint(string name, Vector3 position, SpawnPoint.ESpawnPointType type, Character.ECharacterClass characterClass)
  {
    GameObject go = new GameObject(name);
    go.transform.position = position;
    SpawnPoint sp = go.AddComponent<SpawnPoint>();
    Host.Set(sp, "_spawnPointType", type);
    Host.Set(sp, "_characterClass", characterClass);
    return sp;
  }

  /// <summary>
  /// The WaveManager with a pool per character type that has a prefab, the missions EASY (TIME
  /// victory), HARD (ENDLESS: played until the hut falls) and TUTO (END_START_WAVE, scripted), and
  /// the rescue countdown.
  /// </summary>
  private void BuildWaves()
  {
    GameObject go = new GameObject("WaveManager");
    CharacterPoolManager poolManager = go.AddComponent<CharacterPoolManager>();
    List<CharacterPoolManager.CharacterPool> pools = new List<CharacterPoolManager.CharacterPool>();
    foreach (KeyValuePair<Character.ECharacterType, GameObject> prefab in CharacterPrefabs)
    {
      CharacterPoolManager.CharacterPool entry = new CharacterPoolManager.CharacterPool();
      entry.characterType = prefab.Key;
      entry.pool.Prefab = prefab.Value;
      entry.pool.PoolSize = PoolSize;
      pools.Add(entry);
    }
    Host.Set(poolManager, "_pools", pools);

    Waves = go.AddComponent<WaveManager>();
    Waves.missions[(int)WaveManager.EMission.E_MISSION_EASY] = NewMission(WaveManager.EMission.E_MISSION_EASY, WaveManager.EVictoryCondition.E_VICTORY_CONDITION_TIME, EasyMissionSeconds,
      new WaveManager.WavePatternCategory[] { Category("Fighters", Character.ECharacterType.E_BASIC_FIGHTER, false), Category("Kamikazes", Character.ECharacterType.E_BASIC_KAMIKAZE, false) },
      new WaveManager.WavePatternCategory[] { Category("Fighters", Character.ECharacterType.E_LONG_FIGHTER, false), Category("Kamikazes", Character.ECharacterType.E_SPEEDY_KAMIKAZE, false), Category("Bonus", Character.ECharacterType.E_BASIC_FIGHTER_ELITE, true) });
    Waves.missions[(int)WaveManager.EMission.E_MISSION_HARD] = NewMission(WaveManager.EMission.E_MISSION_HARD, WaveManager.EVictoryCondition.E_VICTORY_CONDITION_ENDLESS, 0,
      new WaveManager.WavePatternCategory[] { Category("Fighters", Character.ECharacterType.E_LONG_FIGHTER, false), Category("Kamikazes", Character.ECharacterType.E_SPEEDY_KAMIKAZE, false) },
      new WaveManager.WavePatternCategory[] { Category("Kamikazes", Character.ECharacterType.E_BASIC_KAMIKAZE, false), Category("Fighters", Character.ECharacterType.E_BASIC_FIGHTER, false), Category("Fighters", Character.ECharacterType.E_LONG_FIGHTER, false), Category("Bonus", Character.ECharacterType.E_BASIC_FIGHTER_ELITE, true) });
    Waves.missions[(int)WaveManager.EMission.E_MISSION_TUTO] = NewMission(WaveManager.EMission.E_MISSION_TUTO, WaveManager.EVictoryCondition.E_VICTORY_CONDITION_END_START_WAVE, 0,
      new WaveManager.WavePatternCategory[] { Category("Tuto", Character.ECharacterType.E_BASIC_FIGHTER, false) },
      new WaveManager.WavePatternCategory[0]);
    Waves.CurrentDifficulty = Mission == WaveManager.EMission.E_MISSION_TUTO ? WaveManager.EDifficulty.E_DIFFICULTY_TUTO : (WaveManager.EDifficulty)Difficulty;

    // The easy mission's basic kamikazes walk slower.
    WaveManager.OverridableCharacterAttributes slowKamikazes = new WaveManager.OverridableCharacterAttributes();
    slowKamikazes.overrideForMission = WaveManager.EMission.E_MISSION_EASY;
    slowKamikazes.eCharacterType = Character.ECharacterType.E_BASIC_KAMIKAZE;
    slowKamikazes.useSpeedOverride = true;
    Host.Set(slowKamikazes.speedPropertiesOverride, "_speed", 3f);
    Host.Set(Waves, "CharacterOverridedAttributes", new List<WaveManager.OverridableCharacterAttributes>() { slowKamikazes });

    GameplayTimer rescueTimer = new GameplayTimer();
    rescueTimer.TimerDuration = RescueCountdown;
    Host.Set(Waves, "_rescueTeamTimer", rescueTimer);
  }

  private WaveManager.MissionDescription NewMission(WaveManager.EMission mission, WaveManager.EVictoryCondition victory, int amount, WaveManager.WavePatternCategory[] start, WaveManager.WavePatternCategory[] loop)
  {
    WaveManager.MissionDescription description = new WaveManager.MissionDescription();
    description.missionType = mission;
    description.victoryCondition = victory;
    description.victoryConditionAmount = amount;
    description.startWavePatternCategories.AddRange(start);
    description.loopWavePatternCategories.AddRange(loop);
    return description;
  }

  /// <summary>
  /// A pattern category of the shipped data with its spawn and destination preferences: fighters
  /// come from the sides, the others from the centre.
  /// </summary>
  private WaveManager.WavePatternCategory Category(string name, Character.ECharacterType characterType, bool bonus)
  {
    WaveManager.WavePatternCategory category = new WaveManager.WavePatternCategory(PatternFolder + name, bonus);
    category.characterType = characterType;
    category.spawnAndDestinationTemplate = new SpawnAndDestinationTemplate();
    if (name == "Kamikazes")
    {
      category.spawnAndDestinationTemplate.preferedSpawnPointOrder.Add(SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_CENTER);
      category.spawnAndDestinationTemplate.preferedDestinationZoneOrder.Add(DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_CENTER);
    }
    else
    {
      category.spawnAndDestinationTemplate.preferedSpawnPointOrder.Add(SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_LEFT);
      category.spawnAndDestinationTemplate.preferedSpawnPointOrder.Add(SpawnPoint.ESpawnPointType.E_SPAWN_POINT_TYPE_RIGHT);
      category.spawnAndDestinationTemplate.preferedDestinationZoneOrder.Add(DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_LEFT);
      category.spawnAndDestinationTemplate.preferedDestinationZoneOrder.Add(DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_RIGHT);
    }
    return category;
  }

  /// <summary>
  /// The mission's other managers: difficulty, the choice of mission, the tutorial script, the
  /// continue deck and the rescue team.
  /// </summary>
  private void BuildMissionManagers()
  {
    GameObject go = new GameObject("MissionManagers");
    DifficultyManager difficulties = go.AddComponent<DifficultyManager>();
    Host.Set(difficulties, "_startDifficulty", Mission == WaveManager.EMission.E_MISSION_TUTO ? 0 : Difficulty);

    go.AddComponent<MissionVariables>().nextMission = Mission;

    Tuto = go.AddComponent<TutoManager>();
    bool tuto = Mission == WaveManager.EMission.E_MISSION_TUTO;
    Host.Set(Tuto, "_missionIsATuto", tuto);
    Host.Set(Tuto, "_missionIsScripted", tuto);
    Host.Set(Tuto, "_missionIsNotLoosable", tuto);

    ContinueDeck continues = go.AddComponent<ContinueDeck>();
    PowerCard fire = new PowerCard();
    PowerCard ice = new PowerCard();
    Host.Set(ice, "_effectType", PowerCard.EEffectType.ICE);
    Host.Set(ice, "_projectileType", PowerCard.EProjectileType.STONE);
    Host.Set(ice, "_rarity", PowerCard.ERarity.RARE);
    Host.Set(continues, "_continueCards", new List<PowerCard>() { fire, ice });

    GameObject rescueObject = new GameObject("RescueTeam");
    rescueObject.transform.position = HutPosition + new Vector3(0f, 0f, -3f);
    SimpleFx rescueFx = rescueObject.AddComponent<SimpleFx>();
    Host.Set(rescueFx, "_duration", RescueCountdown);
    Host.Set(rescueObject.AddComponent<RescueTeam>(), "_fx", rescueFx);
  }

  /// <summary>
  /// The mission flow's lines: scene ready, waves launched, spawns, the flow's states, the end of
  /// the mission, the rescue countdown, continue, surrender and the final events.
  /// </summary>
  private void HookFlowOutput()
  {
    WaveManager.SceneIsReadyEvent += FlowSceneIsReady;
    Waves.newWaveHappened += FlowNewWave;
    CharacterControllerSpawn.UnitHasSpawn += FlowUnitHasSpawn;
    Character.OnDieAction += FlowCharacterDied;
    Flow.InGameFlowHasChangeState += FlowStateChanged;
    Flow.PauseEvent += FlowPaused;
    Flow.ResumeEvent += FlowResumed;
    WaveManager.MissionHasFinishedEvent += FlowMissionHasFinished;
    WaveManager.RescueTeamHasStartedEvent += FlowRescueStarted;
    WaveManager.RescueTeamHasFinishedEvent += FlowRescueFinished;
    WaveManager.MissionHasReallyFinishedEarlyEvent += FlowReallyFinishedEarly;
    WaveManager.MissionHasReallyFinishedEvent += FlowReallyFinished;
    WaveManager.MissionHasBeenSurrendered += FlowSurrendered;
    WaveManager.ContinueHasBeenUsedEvent += FlowContinued;
    Crate.RewardHasBeenEarnedEvent += FlowCrateReward;
  }

  /// <summary>
  /// Drops the static subscriptions of HookFlowOutput (the scene's own objects go with the scene).
  /// </summary>
  public void UnhookFlowOutput()
  {
    WaveManager.SceneIsReadyEvent -= FlowSceneIsReady;
    CharacterControllerSpawn.UnitHasSpawn -= FlowUnitHasSpawn;
    Character.OnDieAction -= FlowCharacterDied;
    WaveManager.MissionHasFinishedEvent -= FlowMissionHasFinished;
    WaveManager.RescueTeamHasStartedEvent -= FlowRescueStarted;
    WaveManager.RescueTeamHasFinishedEvent -= FlowRescueFinished;
    WaveManager.MissionHasReallyFinishedEarlyEvent -= FlowReallyFinishedEarly;
    WaveManager.MissionHasReallyFinishedEvent -= FlowReallyFinished;
    WaveManager.MissionHasBeenSurrendered -= FlowSurrendered;
    WaveManager.ContinueHasBeenUsedEvent -= FlowContinued;
    Crate.RewardHasBeenEarnedEvent -= FlowCrateReward;
  }

  /// <summary>
  /// Leaves the scene as the game does (the exit event, the flow disabled), drops the static
  /// subscriptions and destroys everything (Host.Reset).
  /// </summary>
  public void Teardown()
  {
    if (SceneIsLive) Menu.StartExitInGameScene();
    UnhookFlowOutput();
    Host.Reset();
  }

  /// <summary>
  /// False once the scene is destroyed: a later scene's static events are not this builder's.
  /// </summary>
  public bool SceneIsLive
  {
    get { return Waves != null; }
  }

  private int _lastRescueSecond = -1;

  /// <summary>
  /// Called by the host after each frame: the hooks of a level loaded anew, then the rescue
  /// countdown, second by second.
  /// </summary>
  public void LogFrame()
  {
    if (SceneIsLive && Waves != _hookedWaves) Hook();
    if (Waves == null || !Waves.WaitingForRescueTeam)
    {
      _lastRescueSecond = -1;
      return;
    }

    int left = Mathf.CeilToInt((1f - Waves.RescueTeamTimerRatio) * RescueCountdown);
    if (left != _lastRescueSecond)
    {
      _lastRescueSecond = left;
      Log("rescue countdown: " + left + " s left");
    }
  }

  private void FlowSceneIsReady()
  {
    if (!SceneIsLive) return;
    SceneReady = true;
    Log("scene ready: mission " + Waves.CurrentMissionType + ", difficulty " + Waves.CurrentDifficulty + ", " + SpawnPoints.Count + " spawn points, " + Zones.Count + " destination zones");
  }

  private void FlowNewWave()
  {
    WavesLaunched++;
    Wave wave = (Wave)Host.Get(Waves, "currentWave");
    string category = wave._wavePatternFrom.category.Substring(PatternFolder.Length);
    Log("wave launched: id " + wave.WaveId + ", pattern " + category + ", " + wave.characterType + " x" + wave.totalNumberOfUnits + ", next on " + wave.nextWaveCondition + ", difficulty level " + CavemenSingleton.DifficultyManager.CurrentDifficulty);
  }

  private void FlowUnitHasSpawn(Character ch)
  {
    if (!SceneIsLive) return;
    // The landing itself is printed by the enemies' hook.
    EnemiesSpawned++;
  }

  private void FlowCharacterDied(Character ch)
  {
    if (!SceneIsLive) return;
    EnemiesKilled++;
  }

  private void FlowStateChanged(CavemenInGameFlow.E_INGAME_STATE state)
  {
    Log("flow state: " + state + (Flow.InContinueMode ? " (continue mode)" : ""));
  }

  private void FlowPaused()
  {
    Log("game paused");
  }

  private void FlowResumed()
  {
    Log("game resumed");
  }

  private void FlowMissionHasFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (!SceneIsLive) return;
    MissionFinished = true;
    Victory = victory;
    Outcome = victory ? "victory" : "defeat";
    Log((victory ? "VICTORY" : "DEFEAT") + ": mission " + Waves.CurrentMissionType + " (" + difficulty + ")");
  }

  private void FlowRescueStarted(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (!SceneIsLive) return;
    Log("rescue countdown started: " + RescueCountdown + " s, continue possible");
  }

  private void FlowRescueFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (!SceneIsLive) return;
    Log("rescue team arrived: countdown over");
  }

  private void FlowReallyFinishedEarly(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (!SceneIsLive) return;
    Log("final event: mission really finished early (" + (victory ? "victory" : "defeat") + ")");
  }

  private void FlowReallyFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (!SceneIsLive) return;
    MissionReallyFinished = true;
    Log("final event: mission really finished (" + (victory ? "victory" : "defeat") + ")");
  }

  private void FlowSurrendered()
  {
    if (!SceneIsLive) return;
    Outcome = "surrender";
    Log("mission surrendered");
  }

  private void FlowContinued()
  {
    if (!SceneIsLive) return;
    Outcome = "continued";
    Log("continue used: continue #" + (Waves.NbContinueshasNeeded - 1) + ", enemies cleared, hut to be repaired");
  }

  private void FlowCrateReward(Crate crate, CratePattern.ERewardType reward, int amount)
  {
    if (!SceneIsLive) return;
    Log("crate reward: " + reward + " x" + amount);
  }

  /// <summary>
  /// The end-of-run summary.
  /// </summary>
  public void Summary()
  {
    Log("summary:");
    Log("  outcome: " + Outcome + (MissionReallyFinished ? " (final events)" : ""));
    Log("  waves launched: " + WavesLaunched);
    Log("  enemies spawned: " + EnemiesSpawned + ", killed: " + EnemiesKilled + ", still on the field: " + (Waves != null ? Waves.ActiveEnnemies.Count : 0));
    if (CavemenSingleton.ScoreManagerInstance != null)
    {
      Log("  points: " + CavemenSingleton.ScoreManagerInstance.NbPoints);
      Log("  mission time: " + CavemenSingleton.ScoreManagerInstance.MissionTime.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " s");
    }
    if (CavemenSingleton.Hut != null)
    {
      Log("  hut hit points: " + CavemenSingleton.Hut.hitPointProperties.hitPoint + " / " + CavemenSingleton.Hut.hitPointProperties.maxHitPoint);
    }
  }
}
