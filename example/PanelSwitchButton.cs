using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene wiring of the example's menu (what the editor's button setup does in the game): a click
/// switches from a panel (or from whichever of the screens is shown) to another.
/// </summary>
public class PanelSwitchButton : MonoBehaviour
{
  [SerializeField]
  private UIPanel _from;
  [SerializeField]
  private UIPanel _to;
  [SerializeField]
  private ETransitionType _transition = ETransitionType.RIGHT_TO_LEFT;
  [SerializeField]
  private List<UIPanel> _screens = new List<UIPanel>();

  private void OnClick()
  {
    UIPanel from = _from;
    if (from == null)
    {
      foreach (UIPanel screen in _screens)
      {
        if (screen.gameObject.activeSelf) from = screen;
      }
    }
    if (from == _to)
    {
      return;
    }
    NavigationManager.LaunchSwitchStatic(from, _to, _transition);
  }
}
