using System;
using UnityEngine;

/// <summary>
/// Loot that gives StoneCoins to the player's money when it is picked up.
/// </summary>
[Serializable]
public class StoneCoinsToken : LootItem
{
  [SerializeField]
  private int _stoneCoins;

  public int StoneCoins
  {
    get { return _stoneCoins; }
  }
}
