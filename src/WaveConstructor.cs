using System;

/// <summary>
/// One wave of a pattern: its units, what launches the next wave, and the loot it overrides.
/// </summary>
[Serializable]
public class WaveConstructor
{
  public WaveTemplate template = new WaveTemplate();
  public Wave.ENextWaveCondition nextWaveCondition = Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_FINISHED;
  // Seconds after the wave's start for the TIMER condition.
  public float waveTimer = 1f;
  public Wave.ELootOverrideType OverrideLootMethod = Wave.ELootOverrideType.E_LOOT_OVERRIDE_TYPE_NONE;
  public CratePattern OverridenLootPattern;
  public float OverridenLootChance;
}
