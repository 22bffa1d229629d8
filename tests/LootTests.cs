using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Loot in the in-game scene: an enemy killed through its own death path drops what its table
/// draws; the item falls, is picked up by a tap (its effect) or disappears after its floor time,
/// and goes back to its pool.
/// </summary>
public class LootTests : IDisposable
{
  private InGameSceneBuilder _scene;
  private List<ILootableItemController> _dropped = new List<ILootableItemController>();

  public LootTests()
  {
    _scene = new InGameSceneBuilder();
    _scene.Output = null;
    _scene.AutomaticDefence = false;
    _scene.Build();
    _scene.LootDrops.LootHasDroppedEvent += Dropped;
  }

  public void Dispose()
  {
    LootablePowerCardController.OverrideLootMethod = false;
    LootablePowerCardController.OverridedLootMethod = null;
    _scene.Teardown();
  }

  private void Dropped(LootItem item, ILootableItemController lootable)
  {
    _dropped.Add(lootable);
  }

  private static T NewItem<T>(string field, object value) where T : LootItem, new()
  {
    T item = new T();
    if (field != null)
    {
      Host.Set(item, field, value);
    }
    return item;
  }

  private ILootableItemController Kill(LootItem item)
  {
    return Kill(item, 1f, 0f);
  }

  /// <summary>
  /// Gives every enemy a table of this item and no-loot weight, kills a living enemy with a hit,
  /// and returns what dropped.
  /// </summary>
  private ILootableItemController Kill(LootItem item, float weight, float noLootWeight)
  {
    LootTable table = new LootTable();
    LootTable.LootEntry entry = new LootTable.LootEntry();
    entry.item = item;
    entry.weight = weight;
    Host.Set(table, "_noLootWeight", noLootWeight);
    Host.Set(table, "_entries", new List<LootTable.LootEntry>() { entry });
    table.RecomputeLootWeightVariables();
    Host.Set(_scene.LootTables, "_lootTableList", new List<LootTable>() { table });

    Character enemy = null;
    Assert.True(Host.RunUntil(delegate()
    {
      foreach (GameObject go in _scene.Waves.ActiveEnnemies)
      {
        if (go.GetComponent<Character>().IsAlive)
        {
          enemy = go.GetComponent<Character>();
          return true;
        }
      }
      return false;
    }, 30f));
    DamageProperties hit = new DamageProperties();
    hit.DamageMin = 1000;
    hit.DamageMax = 1000;
    int before = _dropped.Count;
    enemy.Hit(hit);
    Assert.False(enemy.IsAlive);
    return _dropped.Count > before ? _dropped[_dropped.Count - 1] : null;
  }

  /// <summary>
  /// Drops the item: a click during its fall leaves the effect's value as it was; once landed, a
  /// tap on it picks it up and changes it, and the item then goes back to its pool.
  /// </summary>
  private void PickUp(LootItem item, Func<int> effect)
  {
    ILootableItemController lootable = Kill(item);
    Assert.NotNull(lootable);
    int before = effect();
    lootable.OnItemClicked();
    Assert.Equal(before, effect());
    Host.Run(1f);
    Assert.True(lootable.gameObject.activeSelf);
    Vector3 screen = _scene.Camera.WorldToScreenPoint(lootable.transform.position);
    Input.SetTouches(new Touch(0, new Vector2(screen.x, screen.y), TouchPhase.Began));
    Host.Frame();
    Input.SetTouches();
    Assert.NotEqual(before, effect());
    Host.Run(1f);
    Assert.False(lootable.gameObject.activeSelf);
  }

  [Fact]
  public void EachKindPickedUpHasItsEffectButNotWhileItFalls()
  {
    Hut hut = CavemenSingleton.Hut;
    hut.hitPointProperties.hitPoint = 50;
    PickUp(NewItem<FoodToken>("_foodEarn", 20), delegate() { return hut.hitPointProperties.hitPoint; });
    Assert.Equal(70, hut.hitPointProperties.hitPoint);

    Valbezo.GameItem money = Valbezo.Shop.Instance.GetGameItem(Valbezo.Shop.Instance.MoneyName);
    int owned = money.OwnedCount;
    CollectCardsMission cards = (CollectCardsMission)_scene.SideMissions.CurrentMissions.Find(delegate(IMission m) { return m is CollectCardsMission; });
    CollectCoinsMission coins = (CollectCoinsMission)_scene.SideMissions.CurrentMissions.Find(delegate(IMission m) { return m is CollectCoinsMission; });
    PickUp(NewItem<StoneCoinsToken>("_stoneCoins", 10), delegate() { return CavemenSingleton.StoneCoinsTokenManager.LevelStoneCoins; });
    Assert.Equal(10, CavemenSingleton.StoneCoinsTokenManager.LevelStoneCoins);
    Assert.Equal(owned + 10, money.OwnedCount);
    Assert.Equal(10, coins.CollectCount);

    PickUp(NewItem<LongerPowerToken>("_blockDuration", 5f), delegate() { return CavemenSingleton.LongerPowerTokenManager.PowerTimerBlocked ? 1 : 0; });

    DeckManager deck = CavemenSingleton.DeckManager;
    PowerCard card = NewItem<PowerCard>("_damage", 30);
    PickUp(card, delegate() { return deck.PowerCards.Count; });
    Assert.Contains(card, deck.PowerCards);
    PassiveCard passive = new PassiveCard();
    PickUp(passive, delegate() { return deck.PassiveCards.Count; });
    Assert.Contains(passive, deck.PassiveCards);
    Assert.Equal(2, cards.CollectCount);

    // A looted power card goes where the overriding method says, not to the deck.
    List<LootItem> overridden = new List<LootItem>();
    LootablePowerCardController.OverrideLootMethod = true;
    LootablePowerCardController.OverridedLootMethod = overridden.Add;
    PowerCard other = NewItem<PowerCard>("_damage", 50);
    PickUp(other, delegate() { return overridden.Count; });
    Assert.Same(other, overridden[0]);
    Assert.DoesNotContain(other, deck.PowerCards);
  }

  [Fact]
  public void AnItemLeftOnTheFloorDisappearsAfterItsFloorTimeAndGoesBackToItsPool()
  {
    ILootableItemController lootable = Kill(NewItem<StoneCoinsToken>("_stoneCoins", 10));
    // 0.8 s of fall, then 6 s on the floor.
    Host.Run(6.5f);
    Assert.True(lootable.gameObject.activeSelf);
    Host.Run(0.5f);
    lootable.OnItemClicked();
    Host.Run(0.5f);
    Assert.False(lootable.gameObject.activeSelf);
    Assert.Equal(0, CavemenSingleton.StoneCoinsTokenManager.LevelStoneCoins);

    // The pool hands the same object out again for the next drop.
    Assert.Same(lootable, Kill(NewItem<StoneCoinsToken>("_stoneCoins", 10)));
  }

  [Fact]
  public void ATableThatDrawsNothingDropsNothing()
  {
    // A thousand to one for nothing.
    Assert.Null(Kill(new PassiveCard(), 0.001f, 1f));
    Assert.Null(UnityEngine.Object.FindObjectOfType<LootablePassiveCardController>());
  }
}
