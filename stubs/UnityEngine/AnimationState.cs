// Part of the plain stand-in for the Unity engine: the playing state of one clip in an Animation.
// Its time runs with game time (Time.time) while it is enabled, so a clip that does not loop ends,
// and is disabled and rewound, once its length has passed at its speed.
using System;

namespace UnityEngine
{
  [Serializable]
  public sealed class AnimationState
  {
    private string _name;
    private AnimationClip _clip;
    private bool _enabled;
    private float _weight;
    private float _speed = 1f;
    private float _time;
    private float _timeStamp;
    private WrapMode _wrapMode;

    internal AnimationState(AnimationClip clip, string name, WrapMode wrapMode)
    {
      _clip = clip;
      _name = name;
      _wrapMode = wrapMode;
    }

    public string name
    {
      get
      {
        return _name;
      }
    }

    public AnimationClip clip
    {
      get
      {
        return _clip;
      }
    }

    public float length
    {
      get
      {
        return _clip == null ? 0f : _clip.length;
      }
    }

    public WrapMode wrapMode
    {
      get
      {
        return _wrapMode;
      }
      set
      {
        _wrapMode = value;
      }
    }

    public float weight
    {
      get
      {
        return _weight;
      }
      set
      {
        _weight = value;
      }
    }

    public bool enabled
    {
      get
      {
        Advance();
        return _enabled;
      }
      set
      {
        Advance();
        _enabled = value;
      }
    }

    public float speed
    {
      get
      {
        return _speed;
      }
      set
      {
        Advance();
        _speed = value;
      }
    }

    public float time
    {
      get
      {
        Advance();
        return _time;
      }
      set
      {
        Advance();
        _time = value;
      }
    }

    /// <summary>Brings the time up to the current game time and ends a finished clip.</summary>
    private void Advance()
    {
      float now = Time.time;
      if (_enabled)
      {
        _time += (now - _timeStamp) * _speed;
        if (!Loops() && (_speed > 0f && _time >= length || _speed < 0f && _time <= 0f))
        {
          _enabled = false;
          _time = 0f;
        }
      }
      _timeStamp = now;
    }

    private bool Loops()
    {
      return _wrapMode == WrapMode.Loop || _wrapMode == WrapMode.PingPong || _wrapMode == WrapMode.ClampForever;
    }
  }
}
