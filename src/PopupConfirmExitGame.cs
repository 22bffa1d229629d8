/*
 * Exit confirmation popup: Yes quits the application. No closes the popup, sends the configured
 * message to the named target and, if this popup paused gameplay, sets the in-game flow back to
 * INGAME. Opening it while both the menu flow and the in-game flow report in-game disables the
 * in-game flow to pause play.
 */
using static CavemenSingleton;
using UnityEngine;

public class PopupConfirmExitGame : AbstractValbezoPopup {
  
  public UILabel titleLabel;
  public UILabel descLabel;
  public GameObject _target;
  public string _targetYesFunctionName;
  public string _targetNoFunctionName;
  /// <summary>
  /// This is set when opening the popup disabled the in-game flow, so that No restores INGAME only
  /// in that case.
  /// </summary>
  private bool _hasPausedTheGame;

  private void OnClickNo() {
    OnFinish();
    _target.gameObject.SendMessage(_targetNoFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
    if (_hasPausedTheGame) InGameFlow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.INGAME);
  }
  private void OnClickYes() {
    Debug.Log("[Menu] we quit");

    Application.Quit();

  }

  public override void ShowPopup(params object[] args) {
    if(args == null) {
      return;
    }
    // The four arguments are title key, description key, target name and the "no" method name; Yes
    // needs no target.
    if(args.Length != 4) {
      Debug.Log("I need a title, a desc key loc, a target name and a no function target name.");
    }
    else {

      titleLabel.GetComponent<UILabelValbezo>().KeyLoc = args[0] as string;
      descLabel.GetComponent<UILabelValbezo>().KeyLoc = args[1] as string;
      _target = GameObject.Find(args[2] as string);
      _targetNoFunctionName= args[3] as string;

      // Here we test if we are in ingame state, if so we disable it for pausing the game. 
      if (CavemenSingleton.MenuFlow.InGame && InGameFlow.InGame)
      {
        InGameFlow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.DISABLED);
        _hasPausedTheGame = true;
      }
    }
  }

  public override void OnBackActionCalled() {
    OnClickNo();
  }
}
