using UnityEngine;
using System;

/// <summary>
/// A comic-book word popping over a character: it grows to its full size, stays a moment, then
/// goes back to the FXManager pool it came from.
/// </summary>
public class OnomatopoeiaEffect : MonoBehaviour
{
  [SerializeField]
  private float _scaleDuration = 0.2f;
  [SerializeField]
  private float _displayDuration = 0.8f;

  private Action<GameObject> _onEnd;
  private Vector3 _fullScale;
  private float _time;
  private bool _playing;

  private void Awake()
  {
    _fullScale = transform.localScale;
  }

  /// <summary>
  /// Shows the word from zero scale; onEnd is called with this GameObject once it has been shown.
  /// </summary>
  public void Play(Action<GameObject> onEnd)
  {
    _onEnd = onEnd;
    _time = 0.0f;
    _playing = true;
    transform.localScale = Vector3.zero;
  }

  private void Update()
  {
    if (!_playing)
    {
      return;
    }

    _time += Time.deltaTime;
    transform.localScale = _fullScale * Mathf.Clamp01(_time / _scaleDuration);

    if (_time >= _scaleDuration + _displayDuration)
    {
      _playing = false;
      if (_onEnd != null)
      {
        _onEnd(gameObject);
      }
      GetComponent<AutoDisposablePooledObject>().AutoDispose();
    }
  }
}
