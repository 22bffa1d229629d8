using System;
using UnityEngine;

/// <summary>
/// What one hit carries: its damage range, its effect and the zone type of the power that made it.
/// Damage is the amount drawn for the hit being dealt.
/// </summary>
[Serializable]
public class DamageProperties
{
  [SerializeField]
  private int _damageMin = 1;
  [SerializeField]
  private int _damageMax = 1;
  [SerializeField]
  private PowerCard.EEffectType _powerType;

  // Shots of the enemies are aimed, so a hit is local unless a power says otherwise.
  private PowerController.EPowerType _powerZoneType = PowerController.EPowerType.E_LOCAL;
  private int _damage;

  public int Damage
  {
    get { return _damage; }
  }

  public int DamageMin
  {
    get { return _damageMin; }
    set { _damageMin = value; }
  }

  public int DamageMax
  {
    get { return _damageMax; }
    set { _damageMax = value; }
  }

  public PowerCard.EEffectType PowerType
  {
    get { return _powerType; }
    set { _powerType = value; }
  }

  public PowerController.EPowerType PowerZoneType
  {
    get { return _powerZoneType; }
    set { _powerZoneType = value; }
  }

  /// <summary>
  /// Draws the damage of a new hit, both bounds included.
  /// </summary>
  public void DrawDamage()
  {
    _damage = UnityEngine.Random.Range(_damageMin, _damageMax + 1);
  }
}
