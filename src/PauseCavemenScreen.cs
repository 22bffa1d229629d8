using System;
using UnityEngine;

/// <summary>
/// The pause panel's choices: try the mission again, or go back to the menu. Each is announced to
/// whoever follows it (the statistics) before the level is loaded.
/// </summary>
public class PauseCavemenScreen : MonoBehaviour
{
  public static event Action OnTryAgainClicked;
  public static event Action OnBackToMenuClicked;

  public void TryAgainButtonClick()
  {
    if (OnTryAgainClicked != null)
    {
      OnTryAgainClicked();
    }
    LoadingSceneManager.StartLoadingLevel(LoadingSceneManager.CurrentLevelName);
  }

  public void BackToMenuButtonClick()
  {
    if (OnBackToMenuClicked != null)
    {
      OnBackToMenuClicked();
    }
    LoadingSceneManager.StartLoadingLevel("MainMenu");
  }
}
