using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows popups: each is made from the popup asked for, under the anchor given, and stays open until
/// it finishes. The last one opened gets the back key.
/// </summary>
public static class NotificationsManager
{
  private static List<AbstractValbezoPopup> _openPopups = new List<AbstractValbezoPopup>();

  public static void AskForPopup(AbstractValbezoPopup popup, Transform anchor, params object[] args)
  {
    GameObject shown = NGUITools.AddChild(anchor.gameObject, popup.gameObject);
    shown.SetActive(true);
    AbstractValbezoPopup shownPopup = shown.GetComponent<AbstractValbezoPopup>();
    _openPopups.Add(shownPopup);
    shownPopup.ShowPopup(args);
  }

  /// <summary>
  /// The popups open, oldest first.
  /// </summary>
  public static IList<AbstractValbezoPopup> OpenPopups
  {
    get
    {
      return _openPopups.AsReadOnly();
    }
  }

  public static void ClosePopup(AbstractValbezoPopup popup)
  {
    _openPopups.Remove(popup);
    NGUITools.Destroy(popup.gameObject);
  }

  /// <summary>
  /// Drops a popup destroyed with its scene.
  /// </summary>
  public static void ForgetPopup(AbstractValbezoPopup popup)
  {
    _openPopups.Remove(popup);
  }

  /// <summary>
  /// Sends the back key to the last popup opened; false when none is open.
  /// </summary>
  public static bool BackOnTopPopup()
  {
    if (_openPopups.Count == 0)
    {
      return false;
    }
    _openPopups[_openPopups.Count - 1].OnBackActionCalled();
    return true;
  }
}
