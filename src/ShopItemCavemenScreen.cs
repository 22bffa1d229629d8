using System.Collections.Generic;
using UnityEngine;
using Valbezo;

/// <summary>
/// A shop screen showing one offer for an item (_currentItem): on entry it shows the offers of its
/// item; whenever an owned count it follows changes, Refresh lets the screen rebuild them. The offer is
/// hidden when none is left to show.
/// </summary>
public abstract class ShopItemCavemenScreen : MonoBehaviour
{
  [SerializeField]
  protected PromoItem _currentItem;
  [SerializeField]
  private string _shopItemName;

  protected List<ShopEntry> _listItemCurrentPower = new List<ShopEntry>();

  protected abstract void ExtraRefresh(GameItem gameItem, int oldCount, int newCount);

  protected abstract void ExtraOnExit();

  protected void Refresh(GameItem gameItem, int oldCount, int newCount)
  {
    ExtraRefresh(gameItem, oldCount, newCount);
    _currentItem.gameObject.SetActive(_listItemCurrentPower.Count > 0);
  }

  /// <summary>
  /// Offers with unmet dependencies, or non-consumables already owned, are not shown.
  /// </summary>
  protected static bool ShouldBeRemoved(ShopEntry shopEntry)
  {
    return !shopEntry.DependenciesAreSatisfied() || shopEntry.NonConsumableAndOwned;
  }

  /// <summary>
  /// Shows the entry on the promo item, its texts keyed by the name given.
  /// </summary>
  protected void InitPromoInfo(ShopEntry shopEntry, PromoItem promoItem, string name)
  {
    PromoItem.PromoInfo info = new PromoItem.PromoInfo();
    info.shopEntryName = shopEntry.Name;
    info.title = new PromoItem.LabelInfo(name + "_Title", -1);
    info.subtitle = new PromoItem.LabelInfo(name + "_SubTitle", -1);
    info.description = new PromoItem.LabelInfo(name + "_Desc", -1);
    promoItem.Init(1, 1, info);
  }

  /// <summary>
  /// Shows how many of the entry's item the player owns.
  /// </summary>
  protected void DisplayAvailability(PromoItem promoItem, ShopEntry shopEntry)
  {
    int owned = 0;
    if (shopEntry.IsShopItem)
    {
      owned = Shop.Instance.GetGameItem(shopEntry.Name).OwnedCount;
    }
    promoItem.ShowAvailability(owned);
  }

  private void onSwitchMiddle()
  {
    _listItemCurrentPower = new List<ShopEntry>();
    GameItem item = Shop.Instance.GetGameItem(_shopItemName);
    Refresh(item, item.OwnedCount, item.OwnedCount);
  }

  private void onSwitchFinishExit()
  {
    ExtraOnExit();
  }
}
