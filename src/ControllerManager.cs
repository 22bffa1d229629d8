using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the AbstractCharacterController components of one character and keeps at most one of them
/// enabled: the current controller.
/// </summary>
public class ControllerManager
{
  private GameObject _gameObject;
  private List<AbstractCharacterController> _controllers = new List<AbstractCharacterController>();
  private AbstractCharacterController _currentController;

  public ControllerManager(GameObject gameObject)
  {
    _gameObject = gameObject;
  }

  /// <summary>
  /// Collects the character's controllers and disables them all: nothing runs until the first
  /// SetNextController.
  /// </summary>
  public void Start()
  {
    _controllers.Clear();
    _controllers.AddRange(_gameObject.GetComponents<AbstractCharacterController>());
    _currentController = null;

    foreach (AbstractCharacterController controller in _controllers)
    {
      controller.enabled = false;
    }
  }

  public AbstractCharacterController GetController(Type controllerType)
  {
    foreach (AbstractCharacterController controller in _controllers)
    {
      if (controller.GetType() == controllerType)
      {
        return controller;
      }
    }
    return null;
  }

  /// <summary>
  /// The type of the enabled controller, or null when none is.
  /// </summary>
  public Type GetCurrentControllerType()
  {
    if (_currentController == null)
    {
      return null;
    }
    return _currentController.GetType();
  }

  public void SetNextController<T>() where T : AbstractCharacterController
  {
    SetNextController(typeof(T));
  }

  /// <summary>
  /// Disables the current controller, then enables the one of the given type; null leaves none
  /// enabled. The old controller's OnDisable runs before the new one's OnEnable.
  /// </summary>
  public void SetNextController(Type controllerType)
  {
    AbstractCharacterController next = null;
    if (controllerType != null)
    {
      next = GetController(controllerType);
      if (next == null)
      {
        Debug.LogError("ControllerManager: " + _gameObject.name + " has no controller " + controllerType.Name);
      }
    }

    foreach (AbstractCharacterController controller in _controllers)
    {
      if (controller != next)
      {
        controller.enabled = false;
      }
    }

    _currentController = next;

    if (next != null)
    {
      next.enabled = true;
    }
  }
}
