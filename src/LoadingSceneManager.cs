using UnityEngine;

/// <summary>
/// Loads a level by name (the host's registered scenes) and tells which one is loaded.
/// </summary>
public class LoadingSceneManager
{
  public static string CurrentLevelName
  {
    get
    {
      return Application.loadedLevelName;
    }
  }

  public static void StartLoadingLevel(string levelName)
  {
    Debug.Log("[LoadingSceneManager] Loading " + levelName);
    // Leaving the in-game scene starts its exit first, so its listeners let go of it.
    if (CavemenSingleton.MenuFlow != null)
    {
      CavemenSingleton.MenuFlow.StartExitInGameScene();
    }
    Application.LoadLevel(levelName);
  }
}
