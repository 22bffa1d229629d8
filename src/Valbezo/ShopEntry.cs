using System;
using System.Collections.Generic;

namespace Valbezo
{
  /// <summary>
  /// One entry of the shop catalogue: an in-app offer or a content item, with its tags (name and
  /// value), the items it depends on and the item it gives.
  /// </summary>
  public class ShopEntry
  {
    private string _name;
    private bool _inApp;
    private bool _consumable;
    private string _givenItemName;
    private List<string> _dependencies;
    private Dictionary<string, string> _tags;

    public event Action<string, PrivateShopInternalFacade.EPurchaseResult> PurchaseCompleted;

    public ShopEntry(string name, bool inApp, bool consumable, string givenItemName, List<string> dependencies, Dictionary<string, string> tags)
    {
      _name = name;
      _inApp = inApp;
      _consumable = consumable;
      _givenItemName = givenItemName;
      _dependencies = dependencies;
      _tags = tags;
    }

    public string Name
    {
      get
      {
        return _name;
      }
    }

    public virtual bool IsShopItem
    {
      get
      {
        return false;
      }
    }

    public bool IsShopInApp
    {
      get
      {
        return _inApp;
      }
    }

    /// <summary>
    /// A non-consumable entry whose item the player already owns.
    /// </summary>
    public bool NonConsumableAndOwned
    {
      get
      {
        if (_consumable || string.IsNullOrEmpty(_givenItemName))
        {
          return false;
        }
        GameItem item = Shop.Instance.GetGameItem(_givenItemName);
        return item != null && item.IsOwned;
      }
    }

    public IEnumerable<string> Tags
    {
      get
      {
        return _tags.Keys;
      }
    }

    /// <summary>
    /// True when the player owns every item this entry depends on.
    /// </summary>
    public bool DependenciesAreSatisfied()
    {
      foreach (string dependency in _dependencies)
      {
        GameItem item = Shop.Instance.GetGameItem(dependency);
        if (item == null || !item.IsOwned)
        {
          return false;
        }
      }
      return true;
    }

    public bool HasTag(string tag)
    {
      return _tags.ContainsKey(tag);
    }

    /// <summary>
    /// The tag's value, or null when the entry has no such tag.
    /// </summary>
    public string GetTagValue(string tag)
    {
      string value;
      if (!_tags.TryGetValue(tag, out value))
      {
        return null;
      }
      return value;
    }
  }
}
