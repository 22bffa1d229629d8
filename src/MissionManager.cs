/*
 * Awake builds one Mission per scene definition through CreateMission, names it, sets its
 * difficulty and subscribes OnMissionSucceeded to it, then registers the manager in
 * CavemenSingleton. While the component is enabled, WaveManager.SceneIsReadyEvent calls
 * StartMissions, which initialises every mission. Update runs only the missions that implement
 * IUpdatable. A success marks the mission, bumps the stored "MissionsSucceeded" count and
 * re-raises MissionHasSucceededEvent. CurrentMissions hands out the live list itself, not a copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valbezo.Game;

/// <summary>
/// Holds the side missions of the mission being played, built from the definitions the scene
/// holds; they start with the mission (SceneIsReadyEvent), the ones with timers are updated every
/// frame, and each success is counted in the user's settings.
/// </summary>
public class MissionManager : MonoBehaviour
{
  public enum EMissionDifficulty
  {
    E_MISSION_DIFFICULTY_EASY,
    E_MISSION_DIFFICULTY_MEDIUM,
    E_MISSION_DIFFICULTY_HARD,
  }

  public enum EMissionType
  {
    E_MISSION_TYPE_BEAT,
    E_MISSION_TYPE_COLLECT_CARDS,
    E_MISSION_TYPE_COLLECT_COINS,
    E_MISSION_TYPE_HUT,
  }

  /// <summary>
  /// One side mission as the scene describes it; Amount is the kills, cards or coins to reach.
  /// </summary>
  [Serializable]
  public class MissionDefinition
  {
    public string name;
    public EMissionType type;
    public EMissionDifficulty difficulty;
    public int amount;
    public bool useDuration;
    public float duration;
    public bool trackEffectType;
    public PowerCard.EEffectType effectType;
    public bool trackCharacterType;
    public int characterTypeMask;
    public bool trackPowerType;
    public PowerController.EPowerType powerType;
  }

  [SerializeField]
  private List<MissionDefinition> _missionDefinitions = new List<MissionDefinition>();

  private List<IMission> _currentMissions = new List<IMission>();

  public event Action<IMission> MissionHasSucceededEvent;

  public List<IMission> CurrentMissions
  {
    get { return _currentMissions; }
  }

  private void Awake()
  {
    CavemenSingleton.MissionManager = this;
    foreach (MissionDefinition definition in _missionDefinitions)
    {
      // CreateMission fills only the type-specific properties, so the name and difficulty shared
      // by all types are set here.
      Mission mission = CreateMission(definition);
      mission.Name = definition.name;
      mission.Difficulty = definition.difficulty;
      // The difficulty goes both on the mission and on its Properties, from the same definition
      // value.
      mission.Properties.Difficulty = definition.difficulty;
      // Every mission reports success through this one handler, which casts the checker back to
      // IMission.
      mission.CheckHasSucceededEvent += OnMissionSucceeded;
      _currentMissions.Add(mission);
    }
  }

  /// <summary>
  /// The definition's amount becomes BeatNumber, NbCard or NbCoins by type. For example, a
  /// COLLECT_COINS definition with amount 50, useDuration true and duration 60 gives NbCoins 50,
  /// UseDuration true and Duration 60. Card missions read only the amount, and hut missions only
  /// the duration.
  /// </summary>
  private static Mission CreateMission(MissionDefinition definition)
  {
    switch (definition.type)
    {
      case EMissionType.E_MISSION_TYPE_BEAT:
        BeatMission beat = new BeatMission();
        BeatMission.BeatMissionProperties beatProperties = new BeatMission.BeatMissionProperties();
        beatProperties.BeatNumber = definition.amount;
        beatProperties.TrackEffectType = definition.trackEffectType;
        beatProperties.EffectType = definition.effectType;
        beatProperties.TrackCharacterType = definition.trackCharacterType;
        beatProperties.CharacterTypeMask = definition.characterTypeMask;
        beatProperties.TrackPowerType = definition.trackPowerType;
        beatProperties.PowerType = definition.powerType;
        beatProperties.UseDuration = definition.useDuration;
        beatProperties.Duration = definition.duration;
        beat.BeatProperties = beatProperties;
        return beat;
      case EMissionType.E_MISSION_TYPE_COLLECT_CARDS:
        CollectCardsMission cards = new CollectCardsMission();
        CollectCardsMission.CollectCardsMissionProperties cardsProperties = new CollectCardsMission.CollectCardsMissionProperties();
        cardsProperties.NbCard = definition.amount;
        cards.CollectCardsProperties = cardsProperties;
        return cards;
      case EMissionType.E_MISSION_TYPE_COLLECT_COINS:
        CollectCoinsMission coins = new CollectCoinsMission();
        CollectCoinsMission.CollectCoinsMissionProperties coinsProperties = new CollectCoinsMission.CollectCoinsMissionProperties();
        coinsProperties.NbCoins = definition.amount;
        coinsProperties.UseDuration = definition.useDuration;
        coinsProperties.Duration = definition.duration;
        coins.CollectCoinsProperties = coinsProperties;
        return coins;
      // HUT and any other type value land here, so an unlisted type becomes a hut mission.
      default:
        HutMission hut = new HutMission();
        HutMission.HutMissionProperties hutProperties = new HutMission.HutMissionProperties();
        hutProperties.Duration = definition.duration;
        hut.HutProperties = hutProperties;
        return hut;
    }
  }

  private void OnEnable()
  {
    // The event is static, so it is subscribed only while enabled; a scene-ready event raised
    // while the manager is disabled starts nothing.
    WaveManager.SceneIsReadyEvent += StartMissions;
  }

  private void OnDisable()
  {
    WaveManager.SceneIsReadyEvent -= StartMissions;
  }

  private void OnDestroy()
  {
    // The slot is cleared only if it still points here, so a manager registered later by its own
    // Awake is kept.
    if (CavemenSingleton.MissionManager == this)
    {
      CavemenSingleton.MissionManager = null;
    }
  }

  private void StartMissions()
  {
    foreach (IMission mission in _currentMissions)
    {
      // Init runs on every mission each time the scene-ready event fires.
      mission.Init();
    }
  }

  private void Update()
  {
    foreach (IMission mission in _currentMissions)
    {
      // Missions without IUpdatable get no per-frame call and move only through their own events.
      IUpdatable updatable = mission as IUpdatable;
      if (updatable != null)
      {
        updatable.Update();
      }
    }
  }

  private void OnMissionSucceeded(EventCheckerCaveman checker)
  {
    IMission mission = (IMission)checker;
    mission.Succeeded = true;

    int succeeded = 0;
    // The count is read, then written back one higher under the same key; for example, a stored 3
    // becomes 4.
    UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_SETTINGS, "MissionsSucceeded", out succeeded);
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_SETTINGS, "MissionsSucceeded", succeeded + 1);

    // Listeners hear of the success after the stored count has been raised.
    if (MissionHasSucceededEvent != null)
    {
      MissionHasSucceededEvent(mission);
    }
  }
}
