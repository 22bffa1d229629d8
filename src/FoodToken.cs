using System;
using UnityEngine;

/// <summary>
/// Loot that heals the hut by FoodEarn when it is picked up.
/// </summary>
[Serializable]
public class FoodToken : LootItem
{
  [SerializeField]
  private int _foodEarn;

  public int FoodEarn
  {
    get { return _foodEarn; }
  }
}
