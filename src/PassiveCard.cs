using System;

/// <summary>
/// A passive card: looted like a power card, it goes to the deck and counts in its value.
/// </summary>
[Serializable]
public class PassiveCard : LootItem
{
}
