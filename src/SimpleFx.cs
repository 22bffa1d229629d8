using UnityEngine;
using System;

/// <summary>
/// An effect (particles, sound) that plays for a set duration. The end of the effect, when its
/// duration is over or StopFx is called, goes to the callback given to StartFx and to fXEndEvent.
/// </summary>
public class SimpleFx : MonoBehaviour
{
  [SerializeField]
  private float _duration = 1.0f;

  public event Action<GameObject> fXEndEvent;

  private Action<GameObject> _onEnd;
  private bool _playing;
  private float _time;

  public bool Playing
  {
    get { return _playing; }
  }

  public void StartFx()
  {
    StartFx(null);
  }

  /// <summary>
  /// Plays the effect from its start; onEnd is called with this GameObject when it ends. A restart
  /// replaces the callback of the run it cuts short.
  /// </summary>
  public void StartFx(Action<GameObject> onEnd)
  {
    _onEnd = onEnd;
    _time = 0.0f;
    _playing = true;

    foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
    {
      particles.Play();
    }
  }

  /// <summary>
  /// Ends the effect now, as if its duration were over.
  /// </summary>
  public void StopFx()
  {
    if (_playing)
    {
      EndFx();
    }
  }

  /// <summary>
  /// Cuts the effect off without telling anyone: for an owner that puts it away itself.
  /// </summary>
  public void StopImmediate()
  {
    _playing = false;
    _onEnd = null;
    StopParticles();
  }

  private void Update()
  {
    if (!_playing)
    {
      return;
    }

    _time += Time.deltaTime;
    if (_time >= _duration)
    {
      EndFx();
    }
  }

  private void EndFx()
  {
    _playing = false;
    StopParticles();

    // Cleared before the call, since the callback may start the effect again.
    Action<GameObject> onEnd = _onEnd;
    _onEnd = null;

    if (onEnd != null)
    {
      onEnd(gameObject);
    }

    if (fXEndEvent != null)
    {
      fXEndEvent(gameObject);
    }
  }

  private void StopParticles()
  {
    foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
    {
      particles.Stop();
    }
  }
}
