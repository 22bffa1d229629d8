/// <summary>
/// The magazine of a weapon: the shells it holds.
/// </summary>
public abstract class AbstractMagazine
{
  public MagazineProperties magazineProperties = new MagazineProperties();
}
