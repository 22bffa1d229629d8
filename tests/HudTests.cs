/*
 * Tests here build a full in-game scene on a new data folder, with the waves running, then press
 * HUD buttons through Click. The results are checked through static state such as
 * InGameScene.Paused, CavemenSingleton, NotificationsManager and Analytics, and through the
 * references the builder keeps. EnemyPositions takes snapshots that are compared before and after
 * a pause. Dispose calls Host.Reset after each test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game HUD's buttons clicked as NGUI does (OnClick on the button), the pause and exit they
/// lead to, and the victory flag.
/// </summary>
public class HudTests : IDisposable
{
  private InGameSceneBuilder _scene;

  public HudTests()
  {
    TestSupport.UseNewDataFolder();
    _scene = new InGameSceneBuilder();
    _scene.Output = null;
    _scene.Build();
  }

  public void Dispose()
  {
    Host.Reset();
  }

  private static void Click(UIButton button)
  {
    // With DontRequireReceiver, a button that has no OnClick handler raises no error, so a refused
    // action shows up only in the asserts that follow.
    button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>
  /// Positions come in ActiveEnnemies order; while paused the list must not grow, or the equality
  /// check would fail even with no enemy moving.
  /// </summary>
  private List<Vector3> EnemyPositions()
  {
    List<Vector3> positions = new List<Vector3>();
    foreach (GameObject enemy in _scene.Waves.ActiveEnnemies)
    {
      positions.Add(enemy.transform.position);
    }
    return positions;
  }

  [Fact]
  public void ThePauseButtonStopsTheEnemiesAndTheResumeButtonLetsThemGoOn()
  {
    Assert.True(Host.RunUntil(delegate { return _scene.Waves.ActiveEnnemies.Count > 0; }, 30f));
    Host.Run(1f);

    Click(_scene.PauseButton);

    Assert.True(InGameScene.Paused);
    // A single click sets four things: Paused is true, InGame is false, the pause panel shows and
    // the zoom button is disabled.
    Assert.False(CavemenSingleton.InGameFlow.InGame);
    Assert.True(_scene.Hud.pausePanel.gameObject.activeSelf);
    Assert.False(_scene.ZoomButton.isEnabled);
    List<Vector3> before = EnemyPositions();
    Host.Run(3f);
    Assert.Equal(before, EnemyPositions());

    Click(_scene.ResumeButton);

    Assert.False(InGameScene.Paused);
    Assert.False(_scene.Hud.pausePanel.gameObject.activeSelf);
    Assert.True(_scene.ZoomButton.isEnabled);
    Host.Run(3f);
    // Once resumed, the same enemies have moved within three seconds.
    Assert.NotEqual(before, EnemyPositions());
  }

  [Fact]
  public void GoingToTheBackgroundOpensThePausePanelWhoseMenuButtonLoadsTheMenu()
  {
    Host.Run(0.1f);

    // Simulates the application going to the background.
    Host.ApplicationPause(true);

    Assert.True(InGameScene.Paused);
    Assert.True(_scene.Hud.pausePanel.gameObject.activeSelf);

    MenuSceneBuilder.RegisterLevel();
    Click(_scene.MenuButton);
    // Registering the menu level lets the click load it, and the Hut singleton is gone afterwards.
    Assert.Equal("MainMenu", Application.loadedLevelName);
    Assert.Null(CavemenSingleton.Hut);
  }

  [Fact]
  public void ThePausePanelsTryAgainIsLoggedAndLoadsTheMissionAnew()
  {
    Host.Run(0.1f);
    Hut firstHut = CavemenSingleton.Hut;
    // The count is taken first, so only an increase of one is checked, whatever earlier runs
    // logged.
    int tries = Analytics.instance.LoggedEvents.FindAll(delegate(KeyValuePair<string, Dictionary<string, string>> e) { return e.Key == "gameplayQuitGame"; }).Count;

    Click(_scene.PauseButton);
    Click(_scene.TryAgainButton);
    Host.Frame();
    _scene.LogFrame();

    Assert.Equal(tries + 1, Analytics.instance.LoggedEvents.FindAll(delegate(KeyValuePair<string, Dictionary<string, string>> e) { return e.Key == "gameplayQuitGame"; }).Count);
    Assert.Equal(InGameSceneBuilder.LevelName, Application.loadedLevelName);
    // A Hut other than the first one shows that the mission's scene was loaded anew.
    Assert.True(CavemenSingleton.Hut != null && CavemenSingleton.Hut != firstHut);
    Assert.False(InGameScene.Paused);
    // The run's output follows the new scene, counted from zero.
    Assert.True(Host.RunUntil(delegate { return _scene.WavesLaunched > 0; }, 5f));
    Assert.Equal(3, _scene.SpawnPoints.Count);
  }

  [Fact]
  public void PauseIsRefusedWhileTheRescueTeamButtonShows()
  {
    Host.Run(0.1f);
    // While the rescue team button shows, both the pause button and a background pause must be
    // refused.
    _scene.RescueTeamButton.SetActive(true);

    Click(_scene.PauseButton);
    Host.ApplicationPause(true);

    Assert.False(InGameScene.Paused);
    Assert.False(_scene.Hud.pausePanel.gameObject.activeSelf);
  }

  [Fact]
  public void ConfirmingTheExitSurrendersTheMission()
  {
    Host.Run(0.1f);
    bool surrendered = false;
    // The event is static, so the handler is removed in finally and cannot outlive the test even
    // when an assert fails.
    WaveManager.ContinueHasBeenUsed onSurrender = delegate { surrendered = true; };
    WaveManager.MissionHasBeenSurrendered += onSurrender;
    try
    {
      Click(_scene.PauseButton);
      Click(_scene.ExitButton);
      // Assert.Single requires the exit to open exactly one popup.
      PopupConfirm popup = (PopupConfirm)Assert.Single(NotificationsManager.OpenPopups);
      Click(popup.yesButton.GetComponent<UIButton>());
    }
    finally
    {
      WaveManager.MissionHasBeenSurrendered -= onSurrender;
    }

    Assert.True(surrendered);
    Assert.Empty(NotificationsManager.OpenPopups);
    Assert.False(_scene.Hud.pausePanel.gameObject.activeSelf);
    Assert.Equal(CavemenInGameFlow.E_INGAME_STATE.MENU, CavemenSingleton.InGameFlow.State);
  }

  [Fact]
  public void TheZoomButtonNarrowsTheViewAndTheBunkerButtonBringsTheCameraOverTheBunker()
  {
    Host.Run(0.1f);
    float fieldOfView = _scene.Camera.fieldOfView;

    Click(_scene.ZoomButton);
    Assert.NotEqual(fieldOfView, _scene.Camera.fieldOfView);
    Click(_scene.ZoomButton);
    // The zoom toggles: a second click restores the field of view exactly.
    Assert.Equal(fieldOfView, _scene.Camera.fieldOfView);

    Click(_scene.BunkerButton);
    Host.Run(3f);
    Vector3 center = CavemenSingleton.CameraControllerInstance.GetGroundPointInView();
    // After three seconds of camera travel, the ground point in view must match the bunker on x
    // and z to one decimal place.
    Assert.Equal(_scene.Bunker.transform.position.x, center.x, 1);
    Assert.Equal(_scene.Bunker.transform.position.z, center.z, 1);
  }

  [Fact]
  public void TheWeaponMenuStaysLockedUntilTheTutorialIsOver()
  {
    Host.Run(0.1f);

    Click(_scene.WeaponMenuButton);
    Assert.False(_scene.Hud.weaponPanel.gameObject.activeSelf);

    // Once TutorialEnded is stored in the user profile, the same click opens the weapon panel and
    // also pauses the play.
    Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.UserProfile, "TutorialEnded", true);
    Click(_scene.WeaponMenuButton);
    Assert.True(_scene.Hud.weaponPanel.gameObject.activeSelf);
    Assert.True(InGameScene.Paused);
  }

  [Fact]
  public void AKillSetsTheScoreLabelToTheTotalAndPopsUpItsPoints()
  {
    Assert.True(Host.RunUntil(delegate { return _scene.Score.NbPoints > 0; }, 30f));

    Assert.Equal(_scene.Score.NbPoints.ToString(), _scene.Hud.scoreHud.scorePoint.text);
    // The score label shows the total, and at least one active pooled label starts with "+".
    Assert.Contains(_scene.Hud.scoreLabelsPool.ActiveInstances, delegate(GameObject label) { return label.activeSelf && label.GetComponent<UILabel>().text.StartsWith("+"); });
  }

  [Fact]
  public void AirSupportIsRefusedWhileASupportIsOnItsWay()
  {
    Host.Run(0.1f);
    // The support is launched directly; the HUD button then neither pauses nor opens the panel.
    _scene.AirSupport.LaunchSupport();

    Click(_scene.AirSupportHudButton);

    Assert.False(InGameScene.Paused);
    Assert.False(_scene.Hud.airSupportPanel.gameObject.activeSelf);
  }

  [Fact]
  public void TheRangeRingsLieAroundTheBunkerAtTheirDistances()
  {
    RangeFeedback longRange = RangeFeedback.GetInstance(RangeData.ERange.E_RANGE_LONG);
    // A curve rising from 0 to 1 and back to 0 over 2 s, set before the first frame.
    Host.Set(longRange, "_blinkingCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f), new Keyframe(2f, 0f)));
    Host.Run(0.1f);

    RangeFeedback shortRange = RangeFeedback.GetInstance(RangeData.ERange.E_RANGE_SHORT);
    Assert.True(shortRange.Activated);
    GameObject ring = (GameObject)Host.Get(shortRange, "_container");
    Assert.True(ring.transform.childCount > 0);
    Vector3 center = _scene.Bunker.GetStartPoint();
    foreach (Transform dot in ring.transform)
    {
      Vector3 flat = dot.position - center;
      flat.y = 0f;
      // Each dot lies 6 units from the bunker's start point on the ground plane, with y zeroed,
      // checked to two decimal places.
      Assert.Equal(6f, flat.magnitude, 2);
    }

    shortRange.Activated = false;
    // Deactivating the ring hides its container.
    Assert.False(ring.activeSelf);

    // A blink follows its curve over the curve's own time: at its top after 1 s of 2, over at 2 s.
    Material dots = (Material)Host.Get(longRange, "_sharedMaterial");
    longRange.BlinkFeedback();
    Host.Run(1f);
    Assert.Equal((Color)Host.Get(longRange, "_maxblinkingColor"), dots.GetColor("_TintColor"));
    Host.Run(1.1f);
    // By 2.1 s the blink is over and the tint is back to the unblinking colour.
    Assert.False((bool)Host.Get(longRange, "_blinking"));
    Assert.Equal((Color)Host.Get(longRange, "_unblinkingColor"), dots.GetColor("_TintColor"));
  }

  [Fact]
  public void TheFlagIsRaisedOnAVictoryOnly()
  {
    Host.Run(0.1f);

    _scene.Waves.HandleVictoryOrGameOverDebug(false);
    // A defeat leaves the flag down.
    Assert.False(_scene.NormalFlagObject.activeSelf);

    _scene.Waves.HandleVictoryOrGameOverDebug(true);
    Assert.True(_scene.NormalFlagObject.activeSelf);
    // On a victory the normal flag shows with its animation playing, and the other flag stays
    // hidden.
    Assert.True(_scene.NormalFlagObject.GetComponent<Animation>().isPlaying);
    Assert.False(_scene.RussianFlagObject.activeSelf);
  }

  [Fact]
  public void InRussianWithTheBuildSettingTheOtherFlagIsRaised()
  {
    Dictionary<string, string> shipped = (Dictionary<string, string>)Host.Get(BuildConfigVariables.Instance, "_variables");
    // The variables are copied from the shipped ones with one flag added; finally puts the shipped
    // dictionary back and sets the language to English for later tests.
    Dictionary<string, string> variables = new Dictionary<string, string>(shipped);
    variables["com.valbezo.russianmapavailable"] = "true";
    Host.Set(BuildConfigVariables.Instance, "_variables", variables);
    Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.General, "Language", "E_LANG_RUSSIAN");
    try
    {
      Host.Run(0.1f);
      _scene.Waves.HandleVictoryOrGameOverDebug(true);
    }
    finally
    {
      Host.Set(BuildConfigVariables.Instance, "_variables", shipped);
      Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.General, "Language", "E_LANG_ENGLISH");
    }

    Assert.True(_scene.RussianFlagObject.activeSelf);
    Assert.False(_scene.NormalFlagObject.activeSelf);
  }
}
