using UnityEngine;

/// <summary>
/// The rescue team shown while the rescue countdown of a lost mission runs: its effect starts with
/// the countdown and stops when the countdown ends, the mission is surrendered or continued.
/// </summary>
public class RescueTeam : MonoBehaviour
{
  private static RescueTeam _instance;
  public static RescueTeam Instance
  {
    get { return _instance; }
  }

  [SerializeField]
  private SimpleFx _fx;

  void Awake()
  {
    _instance = this;
    WaveManager.RescueTeamHasStartedEvent += RescueTeamHasStarted;
    WaveManager.RescueTeamHasFinishedEvent += RescueTeamHasFinished;
    WaveManager.MissionHasBeenSurrendered += StopFx;
    WaveManager.ContinueHasBeenUsedEvent += StopFx;
  }

  void OnDestroy()
  {
    WaveManager.RescueTeamHasStartedEvent -= RescueTeamHasStarted;
    WaveManager.RescueTeamHasFinishedEvent -= RescueTeamHasFinished;
    WaveManager.MissionHasBeenSurrendered -= StopFx;
    WaveManager.ContinueHasBeenUsedEvent -= StopFx;
    if (_instance == this) _instance = null;
  }

  private void RescueTeamHasStarted(bool victory, WaveManager.EDifficulty difficulty)
  {
    if (_fx != null) _fx.StartFx();
  }

  private void RescueTeamHasFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    StopFx();
  }

  public void StopFx()
  {
    if (_fx != null && _fx.Playing) _fx.StopFx();
  }
}
