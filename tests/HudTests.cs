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
    button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
  }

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
    Assert.NotEqual(before, EnemyPositions());
  }

  [Fact]
  public void GoingToTheBackgroundOpensThePausePanel()
  {
    Host.Run(0.1f);

    Host.ApplicationPause(true);

    Assert.True(InGameScene.Paused);
    Assert.True(_scene.Hud.pausePanel.gameObject.activeSelf);
  }

  [Fact]
  public void PauseIsRefusedWhileTheRescueTeamButtonShows()
  {
    Host.Run(0.1f);
    _scene.RescueTeamButton.SetActive(true);

    Click(_scene.PauseButton);
    Host.ApplicationPause(true);

    Assert.False(InGameScene.Paused);
    Assert.False(_scene.Hud.pausePanel.gameObject.activeSelf);
  }

  [Fact]
  public void ConfirmingTheExitSurrendersTheMissionAndTheMenuButtonLoadsTheMenu()
  {
    Host.Run(0.1f);
    bool surrendered = false;
    WaveManager.ContinueHasBeenUsed onSurrender = delegate { surrendered = true; };
    WaveManager.MissionHasBeenSurrendered += onSurrender;
    try
    {
      Click(_scene.PauseButton);
      Click(_scene.ExitButton);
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

    Click(_scene.MenuButton);
    Assert.Equal("MainMenu", Application.loadedLevelName);
  }

  [Fact]
  public void AirSupportIsRefusedWhileASupportIsOnItsWay()
  {
    Host.Run(0.1f);
    _scene.AirSupport.LaunchSupport();

    Click(_scene.AirSupportHudButton);

    Assert.False(InGameScene.Paused);
    Assert.False(_scene.Hud.airSupportPanel.gameObject.activeSelf);
  }

  [Fact]
  public void TheFlagIsRaisedOnAVictoryOnly()
  {
    Host.Run(0.1f);

    _scene.Waves.HandleVictoryOrGameOverDebug(false);
    Assert.False(_scene.NormalFlagObject.activeSelf);

    _scene.Waves.HandleVictoryOrGameOverDebug(true);
    Assert.True(_scene.NormalFlagObject.activeSelf);
    Assert.True(_scene.NormalFlagObject.GetComponent<Animation>().isPlaying);
    Assert.False(_scene.RussianFlagObject.activeSelf);
  }
}
