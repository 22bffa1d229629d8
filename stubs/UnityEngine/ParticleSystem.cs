// Part of the plain stand-in for the Unity engine: a particle system that keeps its settings; no particles
// are made, so Play and Stop have nothing to do.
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

    public void Play()
    {
      // No particles are made: nothing to start.
    }

    public void Stop()
    {
      // No particles are made: nothing to stop.
    }
  }
}
