using System;
using UnityEngine;

/// <summary>
/// Shows the tutorial popups one at a time in the scene's PopupTuto and hides it when the player has
/// read it (PopupHasBeenDisplayed, sent by the popup's OK).
/// </summary>
public class TutorielPopupManager : MonoBehaviour
{
  [SerializeField]
  private PopupTuto _popup;

  public void ShowTuto(IPopupTuto tuto, Action callback)
  {
    _popup.gameObject.SetActive(true);
    _popup.InitPopup(tuto, callback);
  }

  public void PopupHasBeenDisplayed()
  {
    _popup.gameObject.SetActive(false);
  }

  private void Awake()
  {
    CavemenSingleton.TutorielPopupManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.TutorielPopupManager == this) CavemenSingleton.TutorielPopupManager = null;
  }
}
