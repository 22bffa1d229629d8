using UnityEngine;
using System;

/// <summary>
/// A countdown driven by its owner's Update calls with the game's delta time. It runs from
/// StartTimer until TimerDuration has passed, then stops and raises timerEndedEvent once.
/// </summary>
[Serializable]
public class GameplayTimer
{
  public delegate void TimerEndedHandler();
  public event TimerEndedHandler timerEndedEvent;

  [SerializeField]
  private float _timerDuration = 1f;

  private float _timerTime;
  private bool _inTimer;

  public float TimerDuration
  {
    get { return _timerDuration; }
    set { _timerDuration = value; }
  }

  public bool inTimer
  {
    get { return _inTimer; }
  }

  public float timerTime
  {
    get { return _timerTime; }
  }

  /// <summary>
  /// Elapsed part of the duration, 0 to 1. Setting it moves the elapsed time to that part.
  /// </summary>
  public float timerRatio
  {
    get { return _timerDuration > 0f ? Mathf.Clamp01(_timerTime / _timerDuration) : 1f; }
    set { _timerTime = Mathf.Clamp01(value) * _timerDuration; }
  }

  /// <summary>
  /// Puts the timer in its idle state before first use: not running, nothing elapsed.
  /// </summary>
  public void Init()
  {
    ResetTimer();
  }

  public void StartTimer()
  {
    _timerTime = 0f;
    _inTimer = true;
  }

  /// <summary>
  /// Stops the timer and keeps the elapsed time.
  /// </summary>
  public void Stop()
  {
    _inTimer = false;
  }

  /// <summary>
  /// Stops the timer and clears the elapsed time.
  /// </summary>
  public void ResetTimer()
  {
    _inTimer = false;
    _timerTime = 0f;
  }

  public void Update()
  {
    if (!_inTimer) return;

    _timerTime += Time.deltaTime;
    if (_timerTime >= _timerDuration)
    {
      _timerTime = _timerDuration;
      _inTimer = false;
      if (timerEndedEvent != null) timerEndedEvent();
    }
  }
}
