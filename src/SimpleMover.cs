using UnityEngine;
using System;

namespace Assets.CavemenWars.Scripts.Events
{
  /// <summary>
  /// Moves its object in a straight line to a point at a given speed, in game time, and tells
  /// hasFinishedEvent when it gets there.
  /// </summary>
  public class SimpleMover : MonoBehaviour
  {
    public event Action<GameObject> hasFinishedEvent;

    private Vector3 _target;
    private float _speed;
    private bool _moving;

    /// <summary>
    /// Starts a move at speed units per second; the move is done in the following frames, never at
    /// once, so a listener added right after this call hears its end.
    /// </summary>
    public void MoveTo(Vector3 target, float speed)
    {
      _target = target;
      _speed = speed;
      _moving = true;
    }

    private void Update()
    {
      if (!_moving || CavemenSingleton.InGameFlow.InGame == false)
      {
        return;
      }

      transform.position = Vector3.MoveTowards(transform.position, _target, _speed * Time.deltaTime);

      if (transform.position == _target)
      {
        _moving = false;
        if (hasFinishedEvent != null)
        {
          hasFinishedEvent(gameObject);
        }
      }
    }
  }
}
