using UnityEngine;

/// <summary>
/// The level being played: the object holding its paths, under which the path markers are laid.
/// </summary>
public class LevelManager : MonoBehaviour
{
  [SerializeField]
  private GameObject _levelSelected;

  public GameObject LevelSelected
  {
    get { return _levelSelected; }
  }

  private void Awake()
  {
    CavemenSingleton.LevelManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.LevelManager == this)
    {
      CavemenSingleton.LevelManager = null;
    }
  }

  /// <summary>
  /// The level's object in the scene, the one its HexagonalPaths are children of.
  /// </summary>
  public GameObject GetLevelPrefab()
  {
    return _levelSelected;
  }
}
