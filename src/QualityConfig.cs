/// <summary>
/// The graphics quality levels, lowest first.
/// </summary>
public enum QualityConfig
{
  E_QUALITY_LOW,
  E_QUALITY_MEDIUM,
  E_QUALITY_HIGH,
  E_QUALITY_VERY_HIGH
}
