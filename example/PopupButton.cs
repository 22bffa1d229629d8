using UnityEngine;

/// <summary>
/// Scene wiring of the example's menu: a click asks NotificationsManager for a popup under the popup
/// anchor, with the arguments set in the scene.
/// </summary>
public class PopupButton : MonoBehaviour
{
  [SerializeField]
  private AbstractValbezoPopup _popup;
  [SerializeField]
  private Transform _anchor;
  [SerializeField]
  private string[] _arguments = new string[0];

  private void OnClick()
  {
    NotificationsManager.AskForPopup(_popup, _anchor, _arguments);
  }

  /// <summary>
  /// The answer sent back by a popup that names this button as its target.
  /// </summary>
  private void OnPopupClosed(GameObject popup)
  {
    Debug.Log("[Menu] " + name + ": " + popup.name + " closed");
  }
}
