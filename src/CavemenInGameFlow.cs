using UnityEngine;
using System;

/// <summary>
/// The in-game flow: INGAME while the mission is played, MENU once it is over (or while the
/// continue offer is shown), DISABLED when the game is set aside (a confirmation popup, leaving the
/// scene). The pause is part of the same state: InGameScene's and MenuFlow's pause and exit members
/// read and change this one. Gameplay runs only while InGame. It stays CavemenSingleton.InGameFlow
/// until another flow wakes: the scene's objects unsubscribe from it while they are destroyed.
/// </summary>
public class CavemenInGameFlow : MonoBehaviour
{
  public enum E_INGAME_STATE
  {
    DISABLED,
    INGAME,
    MENU,
  }

  public event Action PauseEvent;
  public event Action ResumeEvent;
  public event Action<E_INGAME_STATE> InGameFlowHasChangeState;

  // The state the scene starts in, entered at Start.
  [SerializeField]
  private E_INGAME_STATE _startState = E_INGAME_STATE.INGAME;

  private E_INGAME_STATE _state = E_INGAME_STATE.DISABLED;
  private bool _paused;
  private bool _inContinueMode;

  public E_INGAME_STATE State
  {
    get { return _state; }
  }

  public bool InGame
  {
    get { return _state == E_INGAME_STATE.INGAME && !_paused; }
  }

  public bool InContinueMode
  {
    get { return _inContinueMode; }
  }

  public bool Paused
  {
    get { return _paused; }
  }

  void Awake()
  {
    CavemenSingleton.InGameFlow = this;
  }

  void Start()
  {
    SetInGameFlowState(_startState);
  }

  public void SetInGameFlowState(E_INGAME_STATE state)
  {
    if (_state == state) return;

    _state = state;
    if (InGameFlowHasChangeState != null) InGameFlowHasChangeState(state);
  }

  public void Pause()
  {
    if (_paused) return;

    _paused = true;
    if (PauseEvent != null) PauseEvent();
  }

  public void Resume()
  {
    if (!_paused) return;

    _paused = false;
    if (ResumeEvent != null) ResumeEvent();
  }

  /// <summary>
  /// The mission is over for good (victory or surrender): gameplay stops and any continue offer ends.
  /// </summary>
  public void GameOver()
  {
    _inContinueMode = false;
    SetInGameFlowState(E_INGAME_STATE.MENU);
  }

  /// <summary>
  /// The hut has fallen: gameplay stops while the rescue countdown and the continue offer run.
  /// </summary>
  public void ContinueMode()
  {
    _inContinueMode = true;
    SetInGameFlowState(E_INGAME_STATE.MENU);
  }

  /// <summary>
  /// The player took the continue: the mission is played again.
  /// </summary>
  public void ContinueAfterGameOver()
  {
    _inContinueMode = false;
    SetInGameFlowState(E_INGAME_STATE.INGAME);
  }
}
