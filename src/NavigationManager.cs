using System;
using UnityEngine;
using Valbezo.UI;

/// <summary>
/// Passes from one panel to another: the panel left gets onSwitchStartExit then onSwitchFinishExit
/// (and is hidden), the panel entered is shown and gets onSwitchMiddle then onSwitchFinished.
/// IsSwitching is true in between. A sliding transition runs over frames when the scene has a
/// NavigationManager; otherwise, or when INSTANT, the switch is done at once.
/// </summary>
public class NavigationManager : MonoBehaviour
{
  private static NavigationManager _instance;
  private static bool _isSwitching;

  [SerializeField]
  private float _transitionDuration = 0.3f;
  [SerializeField]
  private float _slideDistance = 1024f;

  private PanelTransition _transition;
  private bool _middleDone;
  private Action _backNavigationAndroidHandler;

  public static NavigationManager Instance
  {
    get
    {
      return _instance;
    }
  }

  public static bool IsSwitching
  {
    get
    {
      return _isSwitching;
    }
  }

  /// <summary>
  /// When set, the back key calls this instead of going back in the menus (an ad on screen sets it).
  /// </summary>
  public Action BackNavigationAndroidHandler
  {
    get
    {
      return _backNavigationAndroidHandler;
    }
    set
    {
      _backNavigationAndroidHandler = value;
    }
  }

  public static void SetActiveState(Transform target, bool state)
  {
    target.gameObject.SetActive(state);
  }

  public static void LaunchSwitchStatic(UIPanel from, UIPanel to)
  {
    LaunchSwitchStatic(from, to, ETransitionType.RIGHT_TO_LEFT);
  }

  public static void LaunchSwitchStatic(UIPanel from, UIPanel to, ETransitionType transition)
  {
    if (_instance != null && _instance._transition != null)
    {
      // A switch asked during another one ends the running one first.
      _instance.EndTransition();
    }

    _isSwitching = true;
    if (from != null) from.SendMessage("onSwitchStartExit", SendMessageOptions.DontRequireReceiver);

    if (transition == ETransitionType.INSTANT || _instance == null || _instance._transitionDuration <= 0f)
    {
      EnterMiddle(to);
      FinishSwitch(from, to);
      return;
    }
    _instance._transition = new PanelTransition(from, to, transition, _instance._transitionDuration, _instance._slideDistance);
    _instance._middleDone = false;
  }

  private static void EnterMiddle(UIPanel to)
  {
    if (to != null)
    {
      to.gameObject.SetActive(true);
      to.SendMessage("onSwitchMiddle", SendMessageOptions.DontRequireReceiver);
    }
  }

  private static void FinishSwitch(UIPanel from, UIPanel to)
  {
    if (from != null && from != to)
    {
      from.SendMessage("onSwitchFinishExit", SendMessageOptions.DontRequireReceiver);
      from.gameObject.SetActive(false);
    }
    if (to != null) to.SendMessage("onSwitchFinished", SendMessageOptions.DontRequireReceiver);
    _isSwitching = false;
  }

  private void EndTransition()
  {
    PanelTransition transition = _transition;
    _transition = null;
    transition.Settle();
    if (!_middleDone) EnterMiddle(transition.To);
    FinishSwitch(transition.From, transition.To);
  }

  private void Awake()
  {
    _instance = this;
  }

  private void OnDestroy()
  {
    if (_instance == this)
    {
      _instance = null;
      _isSwitching = false;
    }
  }

  private void Update()
  {
    if (_transition == null)
    {
      return;
    }
    _transition.Advance(Time.deltaTime);
    if (_transition.PastMiddle && !_middleDone)
    {
      _middleDone = true;
      EnterMiddle(_transition.To);
    }
    if (_transition.Finished)
    {
      EndTransition();
    }
  }

  /// <summary>
  /// The back key: the handler set by whoever holds the screen, else the popup on top.
  /// </summary>
  private void OnBackKey()
  {
    if (_backNavigationAndroidHandler != null)
    {
      _backNavigationAndroidHandler();
    }
    else if (!NotificationsManager.BackOnTopPopup())
    {
      Debug.Log("[NavigationManager] Back key with nothing to go back from.");
    }
  }
}
