using System;
using UnityEngine;

/// <summary>
/// Base of everything enemies and powers can hit (characters, the hut, the bunker). A hit draws its
/// damage between DamageMin and DamageMax, scales it by the armor and cover ratios, takes the forest
/// malus off for a character standing in a forest, and removes it from the hit points; the subclass
/// then plays the hit, or the death on the hit that brings the hit points to 0.
/// </summary>
public abstract class Hittable : MonoBehaviour
{
  public HittableProperties hitPointProperties = new HittableProperties();
  public ScoreProperties scoreProperties = new ScoreProperties();

  [SerializeField]
  protected float _forestPercentageDamageMalus = 25.0f;                                         // Percentage of the damage a character in a forest does not take
  [SerializeField]
  private float _zonePowerCoverRatio = 1.0f;                                                     // Share of the damage of an area or global power that gets through the cover

  public event Action<Hittable> HitPointHasChanged;
  public event Action<Hittable> onHittableDiedEvent;

  public bool IsAlive
  {
    get { return hitPointProperties.hitPoint > 0; }
  }

  /// <summary>
  /// A hit on a dead hittable does nothing, so the death is raised once.
  /// </summary>
  public void Hit(DamageProperties info)
  {
    if (!IsAlive)
    {
      return;
    }

    info.DrawDamage();

    float forestRatio = 0.0f;
    Character character = this as Character;
    if (character != null && character.InForest)
    {
      forestRatio = _forestPercentageDamageMalus / 100.0f;
    }

    // The same number as Character.SpecificHit shows: truncated toward zero.
    int damage = (int)((1.0f - forestRatio) * (info.Damage * CoverRatio(info) * ArmorDamageTypeRatio(info)));
    hitPointProperties.hitPoint -= damage;

    if (IsAlive)
    {
      SpecificHit(info);
      RaiseHitPointHasChanged();
    }
    else
    {
      SpecificDeath(info);
      RaiseHitPointHasChanged();
      if (onHittableDiedEvent != null)
      {
        onHittableDiedEvent(this);
      }
    }
  }

  /// <summary>
  /// Heals a living hittable; the hit points never go past the maximum.
  /// </summary>
  public void Heal(int amount)
  {
    if (!IsAlive)
    {
      return;
    }
    hitPointProperties.hitPoint += amount;
    RaiseHitPointHasChanged();
  }

  /// <summary>
  /// Brings the hittable back with that share of its maximum hit points (1 is full).
  /// </summary>
  public void ResurectWithRatio(float ratio)
  {
    hitPointProperties.hitPoint = Mathf.RoundToInt(hitPointProperties.maxHitPoint * ratio);
    SpecificResurrect();
    RaiseHitPointHasChanged();
  }

  /// <summary>
  /// 2 for a critical hit, 1 for a normal one, as the armor ratio table of the scene says for this
  /// armor type and the effect of the hit; 1 when the scene has no table.
  /// </summary>
  protected float ArmorDamageTypeRatio(DamageProperties info)
  {
    if (ArmorRatioTable.Instance == null)
    {
      return 1.0f;
    }
    return ArmorRatioTable.Instance.GetRatio(hitPointProperties.armorType, info.PowerType);
  }

  /// <summary>
  /// Area and global powers fall on the cover; an aimed (local) hit or a shot goes through it.
  /// </summary>
  protected float CoverRatio(DamageProperties info)
  {
    if (info.PowerZoneType == PowerController.EPowerType.E_LOCAL)
    {
      return 1.0f;
    }
    return _zonePowerCoverRatio;
  }

  private void RaiseHitPointHasChanged()
  {
    if (HitPointHasChanged != null)
    {
      HitPointHasChanged(this);
    }
  }

  public abstract void SpecificHit(DamageProperties info);

  public abstract void SpecificDeath(DamageProperties info);

  /// <summary>
  /// Characters are not resurrected, so only the hut and the bunker react.
  /// </summary>
  public virtual void SpecificResurrect()
  {
  }
}
