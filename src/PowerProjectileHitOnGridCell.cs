using UnityEngine;

/// <summary>
/// A power's projectile: it flies to a point (rain) or homes on a transform (a local shot at an enemy
/// or at a grid cell), aiming at the transform's position plus an offset. When the transform it aimed
/// at is a grid cell, NewHittable is the character standing on that cell when it is read (on
/// arrival), so a shot at a cell still hits whoever has walked in.
/// </summary>
public class PowerProjectileHitOnGridCell : AbstractFx
{
  private Transform _targetTransform = null;
  private Vector3 _targetOffset = Vector3.zero;
  private Vector3 _lastTargetPosition = Vector3.zero;
  private GridCell _targetCell = null;

  public override void SetTarget(Vector3 target)
  {
    base.SetTarget(target);
    _targetTransform = null;
    _targetCell = null;
    _targetOffset = Vector3.zero;
  }

  public void SetTarget(Transform target)
  {
    _targetTransform = target;
    _targetCell = target.GetComponent<GridCell>();
    _targetOffset = Vector3.zero;
    _lastTargetPosition = target.position;
  }

  public void SetTargetOffset(Vector3 offset)
  {
    _targetOffset = offset;
  }

  public Hittable NewHittable
  {
    get
    {
      if (_targetCell == null || _targetCell.CurrentCharacter == null)
      {
        return null;
      }
      return _targetCell.CurrentCharacter;
    }
  }

  /// <summary>
  /// Follows the target while it is in the scene; once it is gone (a dead enemy back in its pool),
  /// the projectile finishes its flight to where it last was.
  /// </summary>
  protected override Vector3 CurrentTargetPosition()
  {
    if (_targetTransform == null)
    {
      return base.CurrentTargetPosition();
    }
    if (_targetTransform.gameObject.activeInHierarchy)
    {
      _lastTargetPosition = _targetTransform.position;
    }
    return _lastTargetPosition + _targetOffset;
  }
}
