using System;
using System.Collections.Generic;

/// <summary>
/// The spawn point types and destination zone types a pattern category prefers, first choice first;
/// the waves complete the lists with the remaining types.
/// </summary>
[Serializable]
public class SpawnAndDestinationTemplate
{
  public List<DestinationZone.EDestinationZoneType> preferedDestinationZoneOrder = new List<DestinationZone.EDestinationZoneType>();
  public List<SpawnPoint.ESpawnPointType> preferedSpawnPointOrder = new List<SpawnPoint.ESpawnPointType>();
}
