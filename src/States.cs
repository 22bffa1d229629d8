/// <summary>
/// The bunker's model states by hit points.
/// </summary>
public enum States
{
  HEALTHY,
  DEFENCE_DAM,
  DEFENCE_CRIT
}
