using UnityEngine;

/// <summary>
/// A popup shown by NotificationsManager.AskForPopup: ShowPopup gets the asker's arguments, the back
/// key calls OnBackActionCalled, and OnFinish closes the popup.
/// </summary>
public abstract class AbstractValbezoPopup : MonoBehaviour
{
  public abstract void ShowPopup(params object[] args);

  public abstract void OnBackActionCalled();

  protected void OnFinish()
  {
    NotificationsManager.ClosePopup(this);
  }

  private void OnDestroy()
  {
    NotificationsManager.ForgetPopup(this);
  }
}
