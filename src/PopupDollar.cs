/*
 * Purchase popup that shows the in-app content unless a build variable marks the application
 * premium, and pauses an in-progress game while open. Exiting resumes play only if the game was
 * not already paused when the popup opened.
 */
using Valbezo;
using UnityEngine;

public class PopupDollar : AbstractValbezoPopup {
  bool _wasPausedBeforeShowPopup;

  [SerializeField] private GameObject _inAppGameObject;
  [SerializeField] private GameObject _noInAppGameObject;

  public override void ShowPopup(params object[] args) {
    bool isFreeVersion = true;
    if (BuildConfigVariables.Instance.ContainsVariable("valbezo.application.type")) {
      // If the variable is absent, or holds any value other than "premium", the build counts as
      // free.
      isFreeVersion = !BuildConfigVariables.Instance["valbezo.application.type"].Equals("premium");
    }
    if (_inAppGameObject != null) _inAppGameObject.SetActive(isFreeVersion);
    if (_noInAppGameObject != null) _noInAppGameObject.SetActive(!isFreeVersion);

    _wasPausedBeforeShowPopup = InGameScene.IsInGame && InGameScene.Paused;
    if (InGameScene.IsInGame) InGameScene.Pause();
  }

  private void OnExit() {
    OnFinish();
    if (InGameScene.IsInGame && !_wasPausedBeforeShowPopup) InGameScene.Resume();
  }

  public override void OnBackActionCalled() {
    OnExit();
  }
}
