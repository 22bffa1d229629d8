using System;
using UnityEngine;

/// <summary>
/// A power card of the deck: the effect its projectiles carry, the projectile thrown, its rarity
/// (which sets how long it lasts), its strength (projectile size), its damage per hit and its global
/// cooldown.
/// </summary>
[Serializable]
public class PowerCard : LootItem
{
  public enum EEffectType
  {
    FIRE,
    ICE,
    PIERCING
  }

  public enum EProjectileType
  {
    CLUB,
    STONE
  }

  public enum ERarity
  {
    COMMON,
    RARE,
    ELITE
  }

  [SerializeField]
  private EEffectType _effectType = EEffectType.FIRE;
  [SerializeField]
  private EProjectileType _projectileType = EProjectileType.CLUB;
  [SerializeField]
  private ERarity _rarity = ERarity.COMMON;
  [SerializeField]
  private int _strength = 1;
  [SerializeField]
  private int _damage = 10;
  [SerializeField]
  private float _cooldownGlobal = 1.0f;

  public EEffectType EffectType
  {
    get { return _effectType; }
  }

  public EProjectileType ProjectileType
  {
    get { return _projectileType; }
  }

  public ERarity Rarity
  {
    get { return _rarity; }
  }

  public int Strength
  {
    get { return _strength; }
  }

  public int Damage
  {
    get { return _damage; }
  }

  public float CooldownGlobal
  {
    get { return _cooldownGlobal; }
  }
}
