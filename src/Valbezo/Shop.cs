using System.Collections.Generic;
using System.Text.Json;

namespace Valbezo
{
  /// <summary>
  /// The shop catalogue read from Resources/Shop/Catalogue.json: its entries in catalogue order, the
  /// game items the player can own (each shop item and the extra items such as the money) and the name
  /// of the money item.
  /// </summary>
  public class Shop
  {
    private const string CataloguePath = "Shop/Catalogue.json";

    private static Shop _instance;

    private string _moneyName;
    private List<ShopEntry> _entries = new List<ShopEntry>();
    private Dictionary<string, ShopEntry> _entriesByName = new Dictionary<string, ShopEntry>();
    private Dictionary<string, GameItem> _gameItems = new Dictionary<string, GameItem>();

    public static Shop Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new Shop(DataFile.ReadText(CataloguePath));
        }
        return _instance;
      }
    }

    private Shop(string catalogue)
    {
      using (JsonDocument document = JsonDocument.Parse(catalogue))
      {
        JsonElement root = document.RootElement;
        _moneyName = root.GetProperty("money").GetString();
        foreach (JsonElement item in root.GetProperty("items").EnumerateArray())
        {
          string name = item.GetProperty("name").GetString();
          _gameItems[name] = new GameItem(name, item.GetProperty("owned").GetInt32());
        }
        foreach (JsonElement element in root.GetProperty("entries").EnumerateArray())
        {
          AddEntry(element);
        }
      }
    }

    private void AddEntry(JsonElement element)
    {
      string name = element.GetProperty("name").GetString();
      bool consumable = element.GetProperty("consumable").GetBoolean();
      List<string> dependencies = new List<string>();
      foreach (JsonElement dependency in element.GetProperty("dependencies").EnumerateArray())
      {
        dependencies.Add(dependency.GetString());
      }
      Dictionary<string, string> tags = new Dictionary<string, string>();
      foreach (JsonProperty tag in element.GetProperty("tags").EnumerateObject())
      {
        tags[tag.Name] = tag.Value.GetString();
      }

      ShopEntry entry;
      JsonElement owned;
      if (element.TryGetProperty("owned", out owned))
      {
        // An entry with an owned count is a shop item: a game item of its own name.
        entry = new ShopItem(name, consumable, dependencies, tags);
        _gameItems[name] = new GameItem(name, owned.GetInt32());
      }
      else
      {
        entry = new ShopEntry(name, element.GetProperty("inApp").GetBoolean(), consumable, element.GetProperty("gives").GetString(), dependencies, tags);
      }
      _entries.Add(entry);
      _entriesByName[name] = entry;
    }

    public string MoneyName
    {
      get
      {
        return _moneyName;
      }
    }

    public IEnumerable<string> ShopEntryNames
    {
      get
      {
        foreach (ShopEntry entry in _entries)
        {
          yield return entry.Name;
        }
      }
    }

    /// <summary>
    /// The game item of that name, or null when the catalogue has none.
    /// </summary>
    public GameItem GetGameItem(string name)
    {
      GameItem item;
      if (name == null || !_gameItems.TryGetValue(name, out item))
      {
        return null;
      }
      return item;
    }

    public ShopEntry GetShopEntry(string name)
    {
      ShopEntry entry;
      if (name == null || !_entriesByName.TryGetValue(name, out entry))
      {
        return null;
      }
      return entry;
    }

    /// <summary>
    /// The entry of that name when it is a shop item, else null.
    /// </summary>
    public ShopItem GetShopItem(string name)
    {
      ShopEntry entry = GetShopEntry(name);
      if (entry == null || !entry.IsShopItem)
      {
        return null;
      }
      return (ShopItem)entry;
    }

    /// <summary>
    /// The entries having the tag, in catalogue order.
    /// </summary>
    public IEnumerable<ShopEntry> GetShopEntriesWithTag(string tag)
    {
      List<ShopEntry> result = new List<ShopEntry>();
      foreach (ShopEntry entry in _entries)
      {
        if (entry.HasTag(tag))
        {
          result.Add(entry);
        }
      }
      return result;
    }
  }
}
