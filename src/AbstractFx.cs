using UnityEngine;
using System;

/// <summary>
/// A projectile effect: StartFx puts it at its source, then it flies in a straight line at Speed
/// towards its target, facing where it goes. On arrival it calls the hit callback, then the end
/// callback (which usually gives the object back to its pool). It stands still while the game is
/// not in play.
/// </summary>
public abstract class AbstractFx : MonoBehaviour
{
  [SerializeField]
  private float _speed = 10.0f;

  private Vector3 _source = Vector3.zero;
  private Vector3 _targetPoint = Vector3.zero;
  private bool _flying = false;
  private Action<GameObject> _onEnd = null;
  private Action<GameObject> _onHit = null;

  public float Speed
  {
    get { return _speed; }
    set { _speed = value; }
  }

  public void SetSource(Vector3 source)
  {
    _source = source;
  }

  public virtual void SetTarget(Vector3 target)
  {
    _targetPoint = target;
  }

  /// <summary>
  /// Where the projectile is heading this frame.
  /// </summary>
  protected virtual Vector3 CurrentTargetPosition()
  {
    return _targetPoint;
  }

  public void StartFx(Action<GameObject> onEnd, Action<GameObject> onHit)
  {
    _onEnd = onEnd;
    _onHit = onHit;
    transform.position = _source;
    _flying = true;
    FaceTowards(CurrentTargetPosition());
  }

  private void FaceTowards(Vector3 target)
  {
    Vector3 direction = target - transform.position;
    if (direction.sqrMagnitude > 0.0001f)
    {
      transform.rotation = Quaternion.LookRotation(direction);
    }
  }

  private void Update()
  {
    if (!_flying || !CavemenSingleton.InGameFlow.InGame)
    {
      return;
    }

    Vector3 target = CurrentTargetPosition();
    FaceTowards(target);
    transform.position = Vector3.MoveTowards(transform.position, target, _speed * Time.deltaTime);

    if ((transform.position - target).sqrMagnitude <= 0.0001f)
    {
      _flying = false;
      // Read before calling: a callback may start the object again from its pool.
      Action<GameObject> onHit = _onHit;
      Action<GameObject> onEnd = _onEnd;
      _onHit = null;
      _onEnd = null;
      if (onHit != null)
      {
        onHit(gameObject);
      }
      if (onEnd != null)
      {
        onEnd(gameObject);
      }
    }
  }
}
