using System;
using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The score of the mission being played: the points of the enemies killed and the time spent in
/// game. When the mission ends for good (a victory at once; a defeat with the final events, after
/// the rescue countdown or a surrender, since a continue may still resume it), the best score and
/// best time of its difficulty are kept and the games played are counted.
/// </summary>
public class ScoreManager : MonoBehaviour
{
  private int _nbPoints;
  private float _missionTime;

  // Points, multiplier (nothing multiplies points: always 1) and the dead object.
  public event Action<int, int, Hittable> PointsHaveBeenEarnedEvent;

  public int NbPoints
  {
    get { return _nbPoints; }
  }

  public float MissionTime
  {
    get { return _missionTime; }
  }

  public static int HighScore(WaveManager.EDifficulty difficulty)
  {
    int score = 0;
    UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_STATS, "BestScore_" + difficulty, out score);
    return score;
  }

  public static int BestTime(WaveManager.EDifficulty difficulty)
  {
    int seconds = 0;
    UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_STATS, "BestTime_" + difficulty, out seconds);
    return seconds;
  }

  private void Awake()
  {
    CavemenSingleton.ScoreManagerInstance = this;
  }

  private void OnEnable()
  {
    Character.OnDieAction += CharacterHasDied;
    WaveManager.MissionHasFinishedEvent += MissionHasFinished;
    WaveManager.MissionHasReallyFinishedEvent += MissionHasReallyFinished;
  }

  private void OnDisable()
  {
    Character.OnDieAction -= CharacterHasDied;
    WaveManager.MissionHasFinishedEvent -= MissionHasFinished;
    WaveManager.MissionHasReallyFinishedEvent -= MissionHasReallyFinished;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.ScoreManagerInstance == this)
    {
      CavemenSingleton.ScoreManagerInstance = null;
    }
  }

  private void Update()
  {
    if (CavemenSingleton.InGameFlow != null && CavemenSingleton.InGameFlow.InGame)
    {
      _missionTime += Time.deltaTime;
    }
  }

  private void CharacterHasDied(Character character)
  {
    int points = character.scoreProperties.numberOfPoint;
    _nbPoints += points;
    if (PointsHaveBeenEarnedEvent != null)
    {
      PointsHaveBeenEarnedEvent(points, 1, character);
    }
  }

  /// <summary>
  /// A victory has no rescue countdown and no final events: the mission ends here.
  /// </summary>
  private void MissionHasFinished(bool isVictory, WaveManager.EDifficulty difficulty)
  {
    if (isVictory)
    {
      StoreMissionEnd(difficulty);
    }
  }

  private void MissionHasReallyFinished(bool isVictory, WaveManager.EDifficulty difficulty)
  {
    if (!isVictory)
    {
      StoreMissionEnd(difficulty);
    }
  }

  private void StoreMissionEnd(WaveManager.EDifficulty difficulty)
  {
    UserSettings settings = UserSettings.Instance;
    if (_nbPoints > HighScore(difficulty))
    {
      settings.SetStoredValue(EEnvDict.SAVE_STATS, "BestScore_" + difficulty, _nbPoints);
    }

    int seconds = (int)_missionTime;
    if (seconds > BestTime(difficulty))
    {
      settings.SetStoredValue(EEnvDict.SAVE_STATS, "BestTime_" + difficulty, seconds);
    }

    int gamesPlayed = 0;
    settings.GetStoredValue(EEnvDict.SAVE_SETTINGS, "NumberGamedPlayed", out gamesPlayed);
    settings.SetStoredValue(EEnvDict.SAVE_SETTINGS, "NumberGamedPlayed", gamesPlayed + 1);
    settings.GetStoredValue(EEnvDict.SAVE_SETTINGS, "Achievement_TotalGamePlayed", out gamesPlayed);
    settings.SetStoredValue(EEnvDict.SAVE_SETTINGS, "Achievement_TotalGamePlayed", gamesPlayed + 1);
    settings.Synchronize();
  }
}
