/// <summary>
/// The armor of a hittable; with the effect of a hit it gives the damage ratio (ArmorRatioTable).
/// </summary>
public enum HittableArmorType
{
  E_KAMIKAZE,
  E_FIGHTER,
  E_BOMBER,
  E_BUILDING
}
