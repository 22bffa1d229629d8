using System;

/// <summary>
/// The units of a wave: how many, how many at once (a rank), the seconds between ranks, and the
/// class of spawn point they come from.
/// </summary>
[Serializable]
public class WaveTemplate
{
  public float timeBetween = 0.5f;
  public int totalNumberOfUnits = 10;
  public int numberOfCharInARank = 3;
  public Character.ECharacterClass characterClass = Character.ECharacterClass.E_CHARACTER_CLASS_LIGHT;
}
