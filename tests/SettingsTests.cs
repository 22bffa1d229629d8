/*
 * Checks that stored user settings come back only after Synchronize and only through a new
 * instance, and that the menu's statistics screen shows them. The constructor gives each test an
 * empty data folder, and Dispose resets Host after each test. The first test moves
 * Application.persistentDataPath away and back so that UserSettings.Instance is rebuilt from the
 * file, as a new run would do. The second test stores values, builds the menu and opens the
 * statistics panel twice.
 */
using System;
using System.IO;
using UnityEngine;
using Valbezo.Game;
using Xunit;

/// <summary>
/// The stored user settings across runs, and the statistics screen that shows them.
/// </summary>
public class SettingsTests : IDisposable
{
  /// <summary>
  /// This is the folder this test's settings live in; the first test comes back here after visiting
  /// a subfolder.
  /// </summary>
  private string _dataPath;

  public SettingsTests()
  {
    // xUnit makes a new class instance for each test, so every test starts with no stored value.
    _dataPath = TestSupport.UseNewDataFolder();
  }

  public void Dispose()
  {
    Host.Reset();
  }

  [Fact]
  public void SettingsSurviveSynchronizeAndAreReadBackByTheNextRunOnly()
  {
    UserSettings settings = UserSettings.Instance;
    // One value of each stored kind (int, float, bool, string) is spread over three sections, so
    // the reload checks each type's round trip.
    settings.SetStoredValue(EEnvDict.SAVE_STATS, "Ennemies_killed", 42);
    settings.SetStoredValue(EEnvDict.Runtime, "MusicVolume", 0.25f);
    settings.SetStoredValue(EEnvDict.UserProfile, "TutorialEnded", true);
    settings.SetStoredValue(EEnvDict.Runtime, "ScreenControl", "Right");
    // Only values set before this call must reach the file; the value set after it is checked
    // below to be lost.
    settings.Synchronize();
    settings.SetStoredValue(EEnvDict.General, "NotSynchronized", 1);

    // Another data folder is another player's settings; coming back reads the file, as a new run does.
    Application.persistentDataPath = Path.Combine(_dataPath, "other");
    int count;
    // Nothing is stored in the other folder, which shows that the instance now reads from the new
    // path.
    Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_STATS, "Ennemies_killed", out count));
    Application.persistentDataPath = _dataPath;

    UserSettings reloaded = UserSettings.Instance;
    // A different instance proves the values below were read from the file and not kept from the
    // object that set them.
    Assert.NotSame(settings, reloaded);
    float volume;
    bool tutorialEnded;
    string side;
    Assert.True(reloaded.GetStoredValue(EEnvDict.SAVE_STATS, "Ennemies_killed", out count));
    Assert.True(reloaded.GetStoredValue(EEnvDict.Runtime, "MusicVolume", out volume));
    Assert.True(reloaded.GetStoredValue(EEnvDict.UserProfile, "TutorialEnded", out tutorialEnded));
    Assert.True(reloaded.GetStoredValue(EEnvDict.Runtime, "ScreenControl", out side));
    Assert.Equal(42, count);
    Assert.Equal(0.25f, volume);
    Assert.True(tutorialEnded);
    Assert.Equal("Right", side);
    // Sections are kept apart, and what was never synchronized is gone.
    Assert.False(reloaded.GetStoredValue(EEnvDict.SAVE_SETTINGS, "Ennemies_killed", out count));
    Assert.False(reloaded.GetStoredValue(EEnvDict.General, "NotSynchronized", out count));
  }

  [Fact]
  public void TheStatisticsScreenShowsTheBestTimeAsMinutesAndSecondsAndItsRowsOnce()
  {
    // 125 seconds is 2 minutes and 5 seconds, so the screen must show 2:05 with the seconds padded
    // to two digits.
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_STATS, "BestTime_" + WaveManager.EDifficulty.E_DIFFICULTY_EASY, 125);
    UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_SETTINGS, "NumberGamedPlayed", 3);
    MenuSceneBuilder menu = new MenuSceneBuilder();
    menu.Build();

    // Opening, going back and opening again checks that a second opening adds no second set of
    // rows.
    GameObject.Find("StatsButton").SendMessage("OnClick");
    Host.Run(0.5f);
    GameObject.Find("BackButton").SendMessage("OnClick");
    Host.Run(0.5f);
    GameObject.Find("StatsButton").SendMessage("OnClick");
    Host.Run(0.5f);

    StatistiqueItem[] rows = menu.StatsPanel.GetComponentsInChildren<StatistiqueItem>();
    // There is one row per entry of StaticGameData.Statistiques, in the same order, so IndexOf
    // picks a row.
    Assert.Equal(StaticGameData.Statistiques.Count, rows.Length);
    Transform bestTime = rows[StaticGameData.Statistiques.IndexOf("StatsMenu_BestTime_Easy")].transform;
    Assert.Equal("Best time (easy)", bestTime.Find("Name").GetComponent<UILabel>().text);
    Assert.Equal("2:05", bestTime.Find("Value").GetComponent<UILabel>().text);
    // This row's number goes through the localisation, where a key without text shows itself.
    Transform gamesPlayed = rows[StaticGameData.Statistiques.IndexOf("StatsMenu_GamesPlayed")].transform;
    Assert.Equal("3", gamesPlayed.Find("Value").GetComponent<UILabel>().text);
  }
}
