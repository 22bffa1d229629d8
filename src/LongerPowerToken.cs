using System;
using UnityEngine;

/// <summary>
/// Loot that stops the power card's timer for BlockDuration seconds when it is picked up.
/// </summary>
[Serializable]
public class LongerPowerToken : LootItem
{
  [SerializeField]
  private float _blockDuration;

  public float BlockDuration
  {
    get { return _blockDuration; }
  }
}
