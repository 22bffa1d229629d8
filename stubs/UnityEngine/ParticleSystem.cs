// Part of the plain stand-in for the Unity engine: a particle system that keeps its settings and
// whether it plays (no particles are made).
namespace UnityEngine
{
  public sealed class ParticleSystem : Component
  {
    [SerializeField]
    private float _playbackSpeed = 1f;
    [SerializeField]
    private Color _startColor = Color.white;
    [SerializeField]
    private float _startSize = 1f;
    [SerializeField]
    private float _startLifetime = 5f;

    private bool _playing;

    public float playbackSpeed
    {
      get
      {
        return _playbackSpeed;
      }
      set
      {
        _playbackSpeed = value;
      }
    }

    public Color startColor
    {
      get
      {
        return _startColor;
      }
      set
      {
        _startColor = value;
      }
    }

    public float startSize
    {
      get
      {
        return _startSize;
      }
      set
      {
        _startSize = value;
      }
    }

    public float startLifetime
    {
      get
      {
        return _startLifetime;
      }
      set
      {
        _startLifetime = value;
      }
    }

    public bool isPlaying
    {
      get
      {
        return _playing;
      }
    }

    /// <summary>Plays this system and the ones below it.</summary>
    public void Play()
    {
      foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
      {
        system._playing = true;
      }
    }

    /// <summary>Stops this system and the ones below it.</summary>
    public void Stop()
    {
      foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
      {
        system._playing = false;
      }
    }
  }
}
