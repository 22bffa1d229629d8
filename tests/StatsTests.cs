/*
 * Drives an in-game scene through kill events, scoring and whole missions, then checks the
 * statistics saved in UserSettings and the analytics events they raise. Each test builds its scene
 * and then either feeds PowerKillEventData through EventManagerCaveman or lets Host run frames.
 * Stored and Logged read back one saved counter or the number of analytics events with one name.
 * The constructor gives each test an empty data folder, and Dispose tears down the scene that the
 * test created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Valbezo.Game;
using Xunit;

/// <summary>
/// The in-game statistics: kill counts per base type, the kill milestones sent to analytics, the
/// best score, and what one played mission leaves for the next run.
/// </summary>
public class StatsTests : IDisposable
{
  private string _dataPath;
  /// <summary>
  /// Every test sets this before Dispose calls Teardown on it.
  /// </summary>
  private InGameSceneBuilder _scene;

  public StatsTests()
  {
    _dataPath = TestSupport.UseNewDataFolder();
  }

  public void Dispose()
  {
    _scene.Teardown();
  }

  /// <summary>
  /// The statistics manager starts on the first frame.
  /// </summary>
  private void Build(bool automaticDefence)
  {
    _scene = new InGameSceneBuilder();
    _scene.Output = null;
    // The best-score test passes true so that points rise while Host runs without other input.
    _scene.AutomaticDefence = automaticDefence;
    _scene.Build();
    // This runs the one frame the statistics manager needs to start before any kill is sent.
    Host.Frame();
  }

  private static void Kill(Character.ECharacterType type)
  {
    PowerKillEventData kill = new PowerKillEventData();
    kill.CharacType = type;
    EventManagerCaveman.Instance.ReceiveEventData(kill);
  }

  private static int Stored(EEnvDict section, string name)
  {
    int value;
    // The counter name doubles as the assertion message, so a failure shows which counter was
    // missing.
    Assert.True(UserSettings.Instance.GetStoredValue(section, name, out value), name);
    return value;
  }

  private static int Logged(string eventName)
  {
    // The list may hold events from earlier scenes, so callers take a count before acting and
    // compare the difference.
    return Analytics.instance.LoggedEvents.FindAll(delegate(KeyValuePair<string, Dictionary<string, string>> e) { return e.Key == eventName; }).Count;
  }

  [Fact]
  public void KillCountsFoldSuperAndEliteOntoTheirBaseType()
  {
    Build(false);
    Kill(Character.ECharacterType.E_BASIC_BOMBER);
    Kill(Character.ECharacterType.E_BASIC_BOMBER_SUPER);
    Kill(Character.ECharacterType.E_BASIC_BOMBER_ELITE);
    Kill(Character.ECharacterType.E_SPEEDY_KAMIKAZE_ELITE);
    // Plain, super and elite bombers add to one counter, giving 3, and the elite kamikaze counts
    // under its base name. The total counts all four kills.
    Assert.Equal(3, Stored(EEnvDict.SAVE_STATS, "E_BASIC_BOMBER_killed"));
    Assert.Equal(1, Stored(EEnvDict.SAVE_STATS, "E_SPEEDY_KAMIKAZE_killed"));
    Assert.Equal(4, Stored(EEnvDict.SAVE_STATS, "Ennemies_killed"));
    int none;
    // No counter is created under a variant's own name.
    Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_STATS, "E_BASIC_BOMBER_SUPER_killed", out none));
  }

  [Fact]
  public void TheHundredthKillOfATypeLogsItsMilestone()
  {
    Build(false);
    // Starting from 98, the super kill makes 99 and logs nothing. The elite kill makes exactly 100
    // and logs once, with PlayerDeckValue among its parameters, and the 101st kill logs nothing
    // more.
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_STATS, "E_HEAVY_BOMBER_killed", 98);
    int logged = Logged("statsKilled100HeavyBomber");
    Kill(Character.ECharacterType.E_HEAVY_BOMBER_SUPER);
    Assert.Equal(logged, Logged("statsKilled100HeavyBomber"));
    Kill(Character.ECharacterType.E_HEAVY_BOMBER_ELITE);
    Assert.Equal(logged + 1, Logged("statsKilled100HeavyBomber"));
    Assert.True(Analytics.instance.LoggedEvents[Analytics.instance.LoggedEvents.Count - 1].Value.ContainsKey("PlayerDeckValue"));
    Kill(Character.ECharacterType.E_HEAVY_BOMBER);
    Assert.Equal(logged + 1, Logged("statsKilled100HeavyBomber"));
  }

  [Fact]
  public void ANewBestScoreReplacesALowerOneButNotAHigherOne()
  {
    Build(true);
    WaveManager.EDifficulty difficulty = _scene.Waves.CurrentDifficulty;
    // A stored best of 1 is beaten by any score above 1, which RunUntil waits up to 30 seconds
    // for.
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_STATS, "BestScore_" + difficulty, 1);
    Assert.True(Host.RunUntil(delegate() { return _scene.Score.NbPoints > 1; }, 30f));
    int points = _scene.Score.NbPoints;

    // A surrender ends the mission with its final events.
    _scene.Waves.SurrenderMission();
    Assert.Equal(points, ScoreManager.HighScore(difficulty));

    // A stored best above the current points must stay unchanged through the second surrender.
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_STATS, "BestScore_" + difficulty, points + 100);
    _scene.Waves.SurrenderMission();
    Assert.Equal(points + 100, ScoreManager.HighScore(difficulty));
  }

  [Fact]
  public void ASecondRunSeesTheKillsBestScoreBestTimeAndGamesPlayedOfTheFirst()
  {
    // The example's loop, on a shorter mission that ends in victory.
    _scene = new InGameSceneBuilder();
    _scene.Output = null;
    // A 30-second mission lets the run end within the 40-second wait below.
    _scene.EasyMissionSeconds = 30;
    _scene.Build();
    int ends = Logged("gameplayWinGame");
    Assert.True(Host.RunUntil(delegate() { return _scene.MissionFinished; }, 40f));
    Assert.True(_scene.Victory);
    // Once, whatever scenes ran before in this process.
    Assert.Equal(ends + 1, Logged("gameplayWinGame"));
    int kills = _scene.EnemiesKilled;
    int points = _scene.Score.NbPoints;
    // The best time is compared in whole seconds, so the mission time is truncated to match.
    int seconds = (int)_scene.Score.MissionTime;
    Assert.True(kills > 0);
    _scene.Teardown();

    // A new run makes its settings from the file: another folder and back makes a new instance.
    Application.persistentDataPath = Path.Combine(_dataPath, "elsewhere");
    // A folder with no file gives a best score of 0.
    Assert.Equal(0, ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL));
    Application.persistentDataPath = _dataPath;
    Assert.Equal(kills, Stored(EEnvDict.SAVE_STATS, "Ennemies_killed"));
    Assert.Equal(points, ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL));
    Assert.Equal(seconds, ScoreManager.BestTime(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL));
    // One finished mission counts as one game played.
    Assert.Equal(1, Stored(EEnvDict.SAVE_SETTINGS, "NumberGamedPlayed"));
  }
}
