using UnityEngine;
using Valbezo.Game;

/// <summary>
/// The sound effects: their volume (a 0..1 ratio, stored as "SoundVolume") and the sounds played at a
/// position. Nothing is heard here: a sound played is logged with its volume, none when muted.
/// </summary>
public class AudioManager : MonoBehaviour
{
  private static float _volume = 0.5f;

  public static void SetVolume(float volume)
  {
    _volume = Mathf.Clamp01(volume);
    NGUITools.soundVolume = _volume;
    UserSettings.Instance.SetStoredValue(EEnvDict.Runtime, "SoundVolume", _volume);
  }

  public void PlaySoundAtPos(AudioClip clip, Vector3 position)
  {
    if (clip == null || _volume <= 0f)
    {
      return;
    }
    Debug.Log("[AudioManager] " + clip.name + " at " + position + ", volume " + _volume);
  }

  private void Awake()
  {
    CavemenSingleton.AudioManagerInstance = this;
    float stored;
    _volume = UserSettings.Instance.GetStoredValue(EEnvDict.Runtime, "SoundVolume", out stored) ? stored : 0.5f;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.AudioManagerInstance == this) CavemenSingleton.AudioManagerInstance = null;
  }
}
