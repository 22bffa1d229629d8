using UnityEngine;

/// <summary>
/// The pooled sound effects of the enemies' shots. Each sound is a SimpleFx prefab; an instance
/// comes from the FXManager and goes back to it with AutoDispose when it has played.
/// </summary>
public class SoundManager : MonoBehaviour
{
  private static SoundManager _instance;
  public static SoundManager Instance
  {
    get { return _instance; }
  }

  [SerializeField]
  private GameObject _shootSoundPrefab;
  [SerializeField]
  private GameObject _shootExplosionSoundPrefab;

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    if (_instance == this)
    {
      _instance = null;
    }
  }

  public GameObject GetShootSound()
  {
    return CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_shootSoundPrefab);
  }

  public GameObject GetShootExplosionSound()
  {
    return CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_shootExplosionSoundPrefab);
  }
}
