/*
 * Event data sent by PowerController when a power kills a character: the card's effect and
 * projectile types, the victim's character type and the power zone type.
 */
using UnityEngine;

public class PowerKillEventData : EventData
{
    public PowerKillEventData() : base() { }

    public PowerCard.EEffectType EffectType { get; set; }
    public PowerCard.EProjectileType ProjectileType { get; set; }
    public Character.ECharacterType CharacType { get; set; }
    public PowerController.EPowerType PowerType { get; set; }
}
