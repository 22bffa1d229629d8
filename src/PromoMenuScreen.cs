/*
 * Builds the offers menu from shop entries tagged AppearInOffersMenu. On entry it drops entries
 * with unmet dependencies and owned non-consumables, sorts the rest by tag value and lays each out
 * horizontally as a PromoItem with localization keys, optional font sizes and extra sprites from
 * tags. It then wires every child's drag contents and clipping controllers to the draggable panel
 * and refreshes the page buttons. Leaving the menu destroys the items.
 */
using UnityEngine;
using System.Linq;
using Valbezo;


public class PromoMenuScreen : MonoBehaviour {
  [SerializeField] private UIGrid _gridPannel;
  [SerializeField] private PromoItem _promoItemPrefab;
  /// <summary>
  /// The distance between promo items
  /// </summary>
  [SerializeField] private float _promoItemLength = 1300;

  /// <summary>
  /// Applies the same removal rule as onSwitchMiddle, so it is true exactly when the menu would
  /// list at least one item.
  /// </summary>
  public static bool HasAtLeastOneOffer() {
    return Shop.Instance.GetShopEntriesWithTag("AppearInOffersMenu").Any(shopEntry => !ShouldBeRemoved(shopEntry));
  }

  private void onSwitchStartExit() {
    TopBannerScreenEvents.Instance.SetInPromoMenu(false);

    foreach (var promoItemScript in GetComponentsInChildren<PromoItem>()) {
      GameObject.Destroy(promoItemScript.gameObject);
    }
  }

  private static bool ShouldBeRemoved(ShopEntry shopEntry) {
    return !shopEntry.DependenciesAreSatisfied() || shopEntry.NonConsumableAndOwned;
  }

  private void onSwitchMiddle() {
    TopBannerScreenEvents.Instance.SetInPromoMenu(true);

    // If the inspector fields are missing, the banner has already been switched to promo mode and
    // no items are built.
    if (_gridPannel == null || _promoItemPrefab == null) {
      Debug.LogError("[PromoMenuScreen] You should fill the inspector correctly.");
      return;
    }

    var entries = Shop.Instance.GetShopEntriesWithTag("AppearInOffersMenu").ToList();
    entries.RemoveAll(ShouldBeRemoved);
    // The tag value orders offers ascending; entries with a value that is not an integer sort
    // after numeric ones, and rank equal among themselves.
    entries.Sort((x, y) => {
      int valueX;
      int valueY;
      if (!int.TryParse(x.GetTagValue("AppearInOffersMenu"), out valueX)) return int.TryParse(y.GetTagValue("AppearInOffersMenu"), out valueY) ? 1 : 0;
      if (!int.TryParse(y.GetTagValue("AppearInOffersMenu"), out valueY)) return -1;
      // For example, tag values "3", "1" and "x" sort as 1, 3, x.
      return valueX < valueY ? -1 : (valueX == valueY ? 0 : 1);
    });

    for (var i = 0; i < entries.Count; i++) {
      var entry = entries[i];

      var promoItem = NGUITools.AddChild(_gridPannel.gameObject, _promoItemPrefab.gameObject).GetComponent<PromoItem>();
      // Item i sits at x = i × _promoItemLength, so with the default length the third item is at
      // 2600.
      promoItem.transform.localPosition = new Vector3(i * _promoItemLength, 0, 0);
      promoItem.transform.localScale = Vector3.one;

      var entryName = entry.Name;
      var info = new PromoItem.PromoInfo();
      info.shopEntryName = entryName;
      float fontSize;

      if (!entry.HasTag("TitleFontSize") || !float.TryParse(entry.GetTagValue("TitleFontSize"), out fontSize)) {
        // A missing or non-numeric size tag gives -1; the same variable is reset for each of the
        // three labels.
        fontSize = -1;
      }
      // Label keys come from the entry name plus the suffixes _Title, _SubTitle and _Desc.
      info.title = new PromoItem.LabelInfo(entryName + "_Title", fontSize);
      if (!entry.HasTag("SubTitleFontSize") || !float.TryParse(entry.GetTagValue("SubTitleFontSize"), out fontSize)) {
        fontSize = -1;
      }
      info.subtitle = new PromoItem.LabelInfo(entryName + "_SubTitle", fontSize);
      if (!entry.HasTag("DescFontSize") || !float.TryParse(entry.GetTagValue("DescFontSize"), out fontSize)) {
        fontSize = -1;
      }
      info.description = new PromoItem.LabelInfo(entryName + "_Desc", fontSize);

      // Here we manage the additional images by tag name
      // Tag names should be OffersMenuSpriteXX : example: OffersMenuSprite01, OffersMenuSprite02
      foreach (var tagName in entry.Tags.Where(tag => tag.StartsWith("OffersMenuSprite"))) {
        var additionalSprite = PromoItem.SpriteInfo.FromTag(entry.GetTagValue(tagName));
        // Sprite tags for which FromTag returns null are skipped.
        if (additionalSprite != null) info.additionalSprites.Add(additionalSprite);
      }

      // Init receives the 1-based position and the total item count.
      promoItem.Init(i + 1, entries.Count, info);
    }

    // Wiring runs after all items exist so their drag contents and clipping controllers are
    // included.
    var uidr = GetComponentInChildren<UIDraggablePanel>();
    foreach (var mdc in GetComponentsInChildren<UIDragPanelContents>()) {
      mdc.draggablePanel = uidr;
    }

    var draggablePanel = uidr.GetComponent<UIPanel>();
    foreach (var controller in GetComponentsInChildren<UIPanelWithinSlidingPanelClippingController>()) {
      controller.SlidingPanel = draggablePanel;
    }

    GetComponentInChildren<SlidingPanelPagedButtons>().Refresh();
  }
}
