// Part of the plain stand-in for the Unity engine: the legacy Animation component. Nothing moves;
// each clip plays for its length (at its state's speed) and then stops, unless it loops.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class Animation : Behaviour, IEnumerable
  {
    [SerializeField]
    private AnimationClip _clip;
    [SerializeField]
    private List<AnimationState> _states = new List<AnimationState>();
    [SerializeField]
    private WrapMode _wrapMode = WrapMode.Default;
    [SerializeField]
    private bool _playAutomatically = true;

    /// <summary>The default clip; setting it also adds it under its name when no state has it.</summary>
    public AnimationClip clip
    {
      get
      {
        return _clip;
      }
      set
      {
        _clip = value;
        if (value != null && StateOf(value) == null)
        {
          AddClip(value, value.name);
        }
      }
    }

    public bool playAutomatically
    {
      get
      {
        return _playAutomatically;
      }
      set
      {
        _playAutomatically = value;
      }
    }

    /// <summary>The wrap mode of clips that have none; setting it sets it on every state.</summary>
    public WrapMode wrapMode
    {
      get
      {
        return _wrapMode;
      }
      set
      {
        _wrapMode = value;
        foreach (AnimationState state in _states)
        {
          state.wrapMode = value;
        }
      }
    }

    public AnimationState this[string name]
    {
      get
      {
        foreach (AnimationState state in _states)
        {
          if (state.name == name)
          {
            return state;
          }
        }
        return null;
      }
    }

    public bool isPlaying
    {
      get
      {
        foreach (AnimationState state in _states)
        {
          if (state.enabled)
          {
            return true;
          }
        }
        return false;
      }
    }

    public bool IsPlaying(string name)
    {
      AnimationState state = this[name];
      return state != null && state.enabled;
    }

    /// <summary>Adds a clip under a name, replacing the state that had that name.</summary>
    public void AddClip(AnimationClip clip, string newName)
    {
      RemoveClip(newName);
      WrapMode mode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : _wrapMode;
      _states.Add(new AnimationState(clip, newName, mode));
    }

    public void RemoveClip(string name)
    {
      AnimationState state = this[name];
      if (state != null)
      {
        _states.Remove(state);
      }
    }

    /// <summary>Plays the default clip, stopping the others.</summary>
    public bool Play()
    {
      if (_clip == null)
      {
        return false;
      }
      AnimationState state = StateOf(_clip);
      if (state == null)
      {
        AddClip(_clip, _clip.name);
        state = StateOf(_clip);
      }
      return Play(state.name);
    }

    /// <summary>Plays the named clip from its start, stopping the others; a playing clip goes on from where it is.</summary>
    public bool Play(string animation)
    {
      AnimationState played = this[animation];
      if (played == null)
      {
        Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
        return false;
      }
      foreach (AnimationState state in _states)
      {
        if (state != played && state.enabled)
        {
          state.enabled = false;
          state.time = 0f;
        }
      }
      if (!played.enabled)
      {
        played.time = 0f;
        played.enabled = true;
      }
      played.weight = 1f;
      return true;
    }

    /// <summary>Stops every clip and rewinds it.</summary>
    public void Stop()
    {
      foreach (AnimationState state in _states)
      {
        state.enabled = false;
        state.time = 0f;
      }
    }

    public void Rewind()
    {
      foreach (AnimationState state in _states)
      {
        state.time = 0f;
      }
    }

    /// <summary>Applies the enabled states' poses at their current time.</summary>
    public void Sample()
    {
      // The stand-in's clips hold no curves, so there is no pose to write.
    }

    public IEnumerator GetEnumerator()
    {
      return new List<AnimationState>(_states).GetEnumerator();
    }

    private void OnEnable()
    {
      if (_playAutomatically && _clip != null && !isPlaying)
      {
        Play();
      }
    }

    private AnimationState StateOf(AnimationClip clip)
    {
      foreach (AnimationState state in _states)
      {
        if (state.clip == clip)
        {
          return state;
        }
      }
      return null;
    }
  }
}
