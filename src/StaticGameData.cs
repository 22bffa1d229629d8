using System.Collections.Generic;

/// <summary>
/// Game-wide constants: the statistics rows of the statistics screen (the names StatistiqueItem
/// reads), the range distances by RangeData.ERange, the air support shop keys and the war goody cap.
/// </summary>
public static class StaticGameData
{
  public static List<string> Statistiques = new List<string>()
  {
    "StatsMenu_BestScore_Easy",
    "StatsMenu_BestScore_Normal",
    "StatsMenu_BestScore_Hard",
    "StatsMenu_BestTime_Easy",
    "StatsMenu_BestTime_Medium",
    "StatsMenu_BestTime_Hard",
    "StatsMenu_TotalKills",
    "StatsMenu_GamesPlayed",
    "StatsMenu_Missions",
    "StatsMenu_Fighter",
    "StatsMenu_LongFighter",
    "StatsMenu_Kamikaze",
    "StatsMenu_SpeedyKamikaze",
    "StatsMenu_Bomber",
    "StatsMenu_HeavyBomber",
    "StatsMenu_Deck",
  };

  // Indexed by (int)RangeData.ERange.
  public static RangeData[] ranges = new RangeData[]
  {
    new RangeData(6f, RangeData.ERange.E_RANGE_SHORT),
    new RangeData(14f, RangeData.ERange.E_RANGE_LONG),
    new RangeData(float.MaxValue, RangeData.ERange.E_RANGE_INFINITY),
  };

  public static string airSupportAmmoRecovery = "AirSupport_AmmoRecovery";
  public static string airSupportAreaBombing = "AirSupport_AreaBombing";
  public static string airSupportFieldRepair = "AirSupport_FieldRepair";
  public static string airSupportSupplies = "AirSupport_Supplies";
  public static string airSupportIncendiaryBombing = "AirSupport_IncendiaryBombing";

  public static int maxNumberOfWarGoodyPerLevel = 3;
}
