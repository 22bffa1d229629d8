using UnityEngine;
using System;

/// <summary>
/// The beat the enemies move to: OnNewTurn every _turnDuration seconds of play. Turns are locked
/// while the game is not being played (paused, menu, mission over): OnTurnLocked when they stop,
/// OnTurnUnlocked when they go on again.
/// </summary>
public class TurnManager : MonoBehaviour
{
  public event Action OnNewTurn;
  public event Action OnTurnLocked;
  public event Action OnTurnUnlocked;

  [SerializeField]
  private float _turnDuration = 1.0f;

  private float _timeInTurn;
  private bool _locked;

  private void Awake()
  {
    CavemenSingleton.TurnManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.TurnManager == this)
    {
      CavemenSingleton.TurnManager = null;
    }
  }

  private void Update()
  {
    if (CavemenSingleton.InGameFlow.InGame == false)
    {
      if (!_locked)
      {
        _locked = true;
        if (OnTurnLocked != null)
        {
          OnTurnLocked();
        }
      }
      return;
    }

    if (_locked)
    {
      _locked = false;
      if (OnTurnUnlocked != null)
      {
        OnTurnUnlocked();
      }
    }

    // The leftover time is kept, so the turns stay on a steady period whatever the frame time.
    _timeInTurn += Time.deltaTime;
    if (_timeInTurn >= _turnDuration)
    {
      _timeInTurn -= _turnDuration;
      if (OnNewTurn != null)
      {
        OnNewTurn();
      }
    }
  }
}
