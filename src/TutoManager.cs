using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The tutorial mission's script. In a scripted mission the waves wait for this manager: it launches
/// the first wave a moment after the scene is ready, and each next one a moment after the field is
/// clear, until the mission is over.
/// </summary>
public class TutoManager : MonoBehaviour
{
  private static TutoManager _instance;
  public static TutoManager Instance
  {
    get { return _instance; }
  }

  // The tutorial is over once its mission has been won, as kept in the user's profile.
  public static bool TutoDeactivated
  {
    get
    {
      bool tutoHasEnded = false;
      UserSettings.Instance.GetStoredValue(EEnvDict.UserProfile, "TutorialEnded", out tutoHasEnded);
      return tutoHasEnded;
    }
  }

  private static bool _hasUpgradedRifle;
  public static bool HasUpgradedRifle
  {
    get { return _hasUpgradedRifle; }
    set { _hasUpgradedRifle = value; }
  }

  [SerializeField]
  private bool _missionIsATuto;
  [SerializeField]
  private bool _missionIsScripted;
  [SerializeField]
  private bool _missionIsNotLoosable;
  // The tutorial this mission teaches, announced when it is won.
  [SerializeField]
  private string _tutoName = "TutoLoot";
  // Seconds between the scene being ready (or the field being clear) and the next wave.
  [SerializeField]
  private float _delayBeforeNextWave = 2f;

  private GameplayTimer _nextWaveTimer = new GameplayTimer();
  private WaveManager _waveManager;

  public bool MissionIsATuto
  {
    get { return _missionIsATuto; }
  }

  public bool MissionIsScripted
  {
    get { return _missionIsScripted; }
  }

  public bool MissionIsNotLoosable
  {
    get { return _missionIsNotLoosable; }
  }

  void Awake()
  {
    _instance = this;
    _nextWaveTimer.TimerDuration = _delayBeforeNextWave;
    _nextWaveTimer.Init();
    _nextWaveTimer.timerEndedEvent += LaunchScriptedWave;
    WaveManager.SceneIsReadyEvent += ScheduleNextWave;
    WaveManager.MissionHasFinishedEvent += MissionHasFinished;
  }

  void Start()
  {
    _waveManager = CavemenSingleton.WaveManagerInstance;
    if (_missionIsScripted && _waveManager != null)
    {
      _waveManager.notAnyoneLeft += FieldIsClear;
    }
  }

  void OnDestroy()
  {
    WaveManager.SceneIsReadyEvent -= ScheduleNextWave;
    WaveManager.MissionHasFinishedEvent -= MissionHasFinished;
    if (_missionIsScripted && _waveManager != null) _waveManager.notAnyoneLeft -= FieldIsClear;
    if (_instance == this) _instance = null;
  }

  void Update()
  {
    if (!CavemenSingleton.InGameFlow.InGame) return;

    _nextWaveTimer.Update();
  }

  private void ScheduleNextWave()
  {
    if (_missionIsScripted) _nextWaveTimer.StartTimer();
  }

  private void FieldIsClear(Wave lastWave)
  {
    ScheduleNextWave();
  }

  private void LaunchScriptedWave()
  {
    if (_waveManager.MissionIsFinished) return;

    _waveManager.LaunchWave();
  }

  /// <summary>
  /// A tutorial mission won ends the tutorial: it is kept in the user's profile and announced.
  /// </summary>
  private void MissionHasFinished(bool isVictory, WaveManager.EDifficulty difficulty)
  {
    if (!_missionIsATuto || !isVictory) return;

    UserSettings.Instance.SetStoredValue(EEnvDict.UserProfile, "TutorialEnded", true);
    UserSettings.Instance.Synchronize();
    TutoPopupsManager.FinishTuto(_tutoName);
  }
}
