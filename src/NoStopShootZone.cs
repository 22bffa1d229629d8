/// <summary>
/// A shoot zone whose spots lie along the way: a character sent here is also given it as the zone
/// it shoots from without stopping (ShootProperties.noStopShootZone and noStopShootSpot).
/// </summary>
public class NoStopShootZone : ShootZone
{
}
