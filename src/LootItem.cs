using System;

/// <summary>
/// Base of everything an enemy can drop and the player can pick up: power and passive cards, food,
/// stone coins and longer-power tokens. Loot tables hold the items, lootable controllers hand them
/// out.
/// </summary>
[Serializable]
public abstract class LootItem
{
}
