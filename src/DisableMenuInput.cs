using UnityEngine;

/// <summary>
/// Blocks the menu's input while set: its blocker (a screen-wide widget in front of the menus) is
/// shown and takes the touches.
/// </summary>
public class DisableMenuInput : MonoBehaviour
{
  private static DisableMenuInput _instance;

  [SerializeField]
  private GameObject _blocker;

  private bool _inputBlocked;

  public static DisableMenuInput Instance
  {
    get
    {
      return _instance;
    }
  }

  public bool InputBlocked
  {
    get
    {
      return _inputBlocked;
    }
    set
    {
      _inputBlocked = value;
      if (_blocker != null) _blocker.SetActive(value);
    }
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    if (_instance == this) _instance = null;
  }
}
