/*
 * Shows the shop entries that share a TypeName tag value with a changed game item. ExtraRefresh
 * rebuilds _listItemCurrentPower from those entries and subscribes Refresh to each listed shop
 * item's owned-count change. ExtraOnExit removes those subscriptions. Calling it at the start of
 * every refresh keeps exactly one subscription per listed entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class TokensScreen : ShopItemCavemenScreen {

    protected override void ExtraRefresh(Valbezo.GameItem gameItem, int oldCount, int newCount)
    {
        // Drops every entry shown, with its subscription, before the list is rebuilt so none is
        // added twice.
        ExtraOnExit();
        _listItemCurrentPower.Clear();

        // Refresh is removed from the changed item here; the loop below adds it back only for
        // listed entries that are shop items.
        gameItem.OwnedCountHasChanged -= Refresh;
        List<Valbezo.ShopEntry> itemList = Valbezo.Shop.Instance.GetShopEntriesWithTag("TypeName").ToList();

        List<Valbezo.ShopEntry> listToDisplay = new List<Valbezo.ShopEntry>();
        for (int i = 0; i < itemList.Count; ++i)
        {
            // Both entries must carry the tag before their values are compared; entries whose
            // value differs from the changed item's are skipped.
            if (itemList[i].HasTag("TypeName") && Valbezo.Shop.Instance.GetShopItem(gameItem.Name).HasTag("TypeName") &&
                    itemList[i].GetTagValue("TypeName") == Valbezo.Shop.Instance.GetShopItem(gameItem.Name).GetTagValue("TypeName"))
            {
                listToDisplay.Add(itemList[i]);
            }
        }

        listToDisplay.RemoveAll(ShouldBeRemoved);

        for (int i = 0; i < listToDisplay.Count; ++i)
        {
            Valbezo.ShopEntry itemPower = listToDisplay[i];

            _listItemCurrentPower.Add(listToDisplay[i]);

            if (itemPower.IsShopItem)
                Valbezo.Shop.Instance.GetGameItem(itemPower.Name).OwnedCountHasChanged += Refresh;

            // Each listed entry is applied in turn to the PromoItem on _currentItem, in list
            // order.
            PromoItem promoItem = _currentItem.gameObject.GetComponent<PromoItem>();
            InitPromoInfo(itemPower, promoItem, itemPower.Name);
            DisplayAvailability(promoItem, itemPower);
        }
    }

    protected override void ExtraOnExit()
    {
        // The null check lets this run before any list exists; each removal mirrors a += made in
        // ExtraRefresh.
        for (int i = 0; _listItemCurrentPower != null && i < _listItemCurrentPower.Count; ++i)
        {
            Valbezo.ShopEntry itemPower = _listItemCurrentPower[i];

            if (itemPower.IsShopItem)
                Valbezo.Shop.Instance.GetGameItem(itemPower.Name).OwnedCountHasChanged -= Refresh;
        }
    }
}
