using UnityEngine;
using System;

/// <summary>
/// The menu side of the in-game flow: whether the player is in a mission, and the start of the exit
/// from the in-game scene. Beyond whether the exit has started it keeps no state: it reads and drives
/// CavemenInGameFlow, so InGameScene's exit members and these are one. Like the in-game flow it stays
/// CavemenSingleton.MenuFlow until another wakes.
/// </summary>
public class MenuFlow : MonoBehaviour
{
  public event Action StartExitInGameSceneEvent;

  /// <summary>
  /// True while a mission is on (played, paused or set aside), false once it is over or left.
  /// </summary>
  public bool InGame
  {
    get
    {
      CavemenInGameFlow flow = CavemenSingleton.InGameFlow;
      return flow != null && flow.State != CavemenInGameFlow.E_INGAME_STATE.MENU && !_exiting;
    }
  }

  private bool _exiting;

  void Awake()
  {
    CavemenSingleton.MenuFlow = this;
  }

  /// <summary>
  /// The in-game scene is being left: listeners drop their subscriptions and the flow is disabled;
  /// loading the next level is the caller's part. Once started, the exit is not repeated.
  /// </summary>
  public void StartExitInGameScene()
  {
    if (_exiting) return;

    _exiting = true;
    if (StartExitInGameSceneEvent != null) StartExitInGameSceneEvent();

    if (CavemenSingleton.InGameFlow != null)
      CavemenSingleton.InGameFlow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.DISABLED);
  }
}
