using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The music: its volume, a 0..1 ratio read from and stored as "MusicVolume" (nothing is heard here).
/// </summary>
public class MusicManager : MonoBehaviour
{
  private static MusicManager _instance;

  private float _volume = 0.5f;

  public static MusicManager Instance
  {
    get
    {
      return _instance;
    }
  }

  public float Volume
  {
    get
    {
      return _volume;
    }
  }

  public void SetVolume(float volume)
  {
    _volume = Mathf.Clamp01(volume);
    UserSettings.Instance.SetStoredValue(EEnvDict.Runtime, "MusicVolume", _volume);
  }

  private void Awake()
  {
    _instance = this;
    float stored;
    _volume = UserSettings.Instance.GetStoredValue(EEnvDict.Runtime, "MusicVolume", out stored) ? stored : 0.5f;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }
}
