using System.Collections.Generic;

namespace Valbezo
{
  /// <summary>
  /// A catalogue entry that is itself a game item: buying it adds to the item of the same name.
  /// </summary>
  public class ShopItem : ShopEntry
  {
    public ShopItem(string name, bool consumable, List<string> dependencies, Dictionary<string, string> tags)
      : base(name, false, consumable, name, dependencies, tags)
    {
    }

    public override bool IsShopItem
    {
      get
      {
        return true;
      }
    }
  }
}
