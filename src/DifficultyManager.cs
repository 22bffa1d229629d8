using UnityEngine;

/// <summary>
/// The current difficulty level of the mission: it starts at the chosen difficulty and rises by one
/// every few launched waves, up to a maximum. Loot tables and enemy stats read it.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
  [SerializeField]
  private int _startDifficulty;
  [SerializeField]
  private int _wavesPerDifficultyLevel = 4;
  [SerializeField]
  private int _maxDifficulty = 5;

  private int _launchedWaves;
  private WaveManager _waveManager;

  public int CurrentDifficulty
  {
    get { return Mathf.Min(_startDifficulty + _launchedWaves / _wavesPerDifficultyLevel, _maxDifficulty); }
  }

  void Awake()
  {
    CavemenSingleton.DifficultyManager = this;
  }

  void Start()
  {
    _waveManager = CavemenSingleton.WaveManagerInstance;
    if (_waveManager != null) _waveManager.newWaveHappened += CountLaunchedWave;
  }

  void OnDestroy()
  {
    if (_waveManager != null) _waveManager.newWaveHappened -= CountLaunchedWave;
    if (CavemenSingleton.DifficultyManager == this) CavemenSingleton.DifficultyManager = null;
  }

  private void CountLaunchedWave()
  {
    _launchedWaves++;
  }
}
