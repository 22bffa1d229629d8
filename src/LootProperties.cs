/*
 * Pairs a crate pattern with a loot chance as a serializable value.
 */
using System;

[Serializable]
public class LootProperties
{
    public CratePattern cratePattern;
    public float lootChancePercentage;

    public LootProperties( CratePattern cratePattern, float lootChancePercentage)
    {
        this.cratePattern           = cratePattern;
        this.lootChancePercentage   = lootChancePercentage;
    }

    /// <summary>
    /// Leaves the pattern null and the chance at zero.
    /// </summary>
    public LootProperties()
    {
    }
}
