using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a dead enemy may drop: weighted items, and a weight for dropping nothing.
/// </summary>
[Serializable]
public class LootTable
{
  [Serializable]
  public class LootEntry
  {
    public LootItem item;
    public float weight;
  }

  [SerializeField]
  private float _noLootWeight;

  [SerializeField]
  private List<LootEntry> _entries = new List<LootEntry>();

  private float _totalWeight;

  /// <summary>
  /// Sums the weights, so edits to the entries are seen by the next draw.
  /// </summary>
  public void RecomputeLootWeightVariables()
  {
    _totalWeight = _noLootWeight;
    foreach (LootEntry entry in _entries)
    {
      _totalWeight += entry.weight;
    }
  }

  /// <summary>
  /// Draws an item with the chance of its weight over the total, or null when nothing drops.
  /// </summary>
  public LootItem DrawLoot()
  {
    float draw = UnityEngine.Random.Range(0f, _totalWeight);
    if (draw < _noLootWeight)
    {
      return null;
    }

    draw -= _noLootWeight;
    foreach (LootEntry entry in _entries)
    {
      if (draw < entry.weight)
      {
        return entry.item;
      }
      draw -= entry.weight;
    }

    return null;
  }
}
