using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The loot's and side missions' part of the in-game scene: the loot tables and the lootable
/// prefabs with the piece that drops them, the stone coins, the event hub, the side missions, the
/// score and the statistics; and the output of loot dropped and picked up, side-mission progress
/// and success, and points.
/// </summary>
public partial class InGameSceneBuilder
{
  public LootTableSet LootTables;
  public LootDropManager LootDrops;
  public MissionManager SideMissions;
  public ScoreManager Score;

  // The lootables picked up, told apart from those left on the floor when they go.
  private HashSet<ILootableItemController> _lootPickedUp = new HashSet<ILootableItemController>();
  // Drops so far: each dropped item is named after its kind and this number, so a tap can name it.
  private int _lootDrops;

  partial void BuildLootAndMissions()
  {
    GameObject loot = new GameObject("Loot");
    loot.AddComponent<EventManagerCaveman>();
    loot.AddComponent<StoneCoinsTokenManager>();
    Score = loot.AddComponent<ScoreManager>();
    loot.AddComponent<StatsManager>();

    SideMissions = loot.AddComponent<MissionManager>();
    Host.Set(SideMissions, "_missionDefinitions", NewSideMissions());

    LootTables = loot.AddComponent<LootTableSet>();
    Host.Set(LootTables, "_lootTableList", new List<LootTable>() { NewLootTable(60f), NewLootTable(40f), NewLootTable(20f) });

    LootDrops = loot.AddComponent<LootDropManager>();
    Host.Set(LootDrops, "_foodTokenPrefab", NewLootablePrefab<LootableFoodTokenController>("FoodToken", "_soundTokenDrop"));
    Host.Set(LootDrops, "_stoneCoinsTokenPrefab", NewLootablePrefab<LootableStoneCoinsTokenController>("StoneCoinsToken", "_soundStoneCoinsDrop"));
    Host.Set(LootDrops, "_longerPowerTokenPrefab", NewLootablePrefab<LootableLongerPowerTokenController>("LongerPowerToken", "_soundTokenDrop"));
    Host.Set(LootDrops, "_powerCardPrefab", NewLootablePrefab<LootablePowerCardController>("PowerCardLoot", "_soundCardDrop", "_soundCardCollect"));
    Host.Set(LootDrops, "_passiveCardPrefab", NewLootablePrefab<LootablePassiveCardController>("PassiveCardLoot", "_soundCardDrop", "_soundCardCollect"));
  }

  /// <summary>
  /// Kill 10 enemies; kill 3 kamikazes (basic or speedy) within 30 s; pick up 2 cards; pick up 30
  /// stone coins within 60 s; keep the hut unhurt for 20 s.
  /// </summary>
  private List<MissionManager.MissionDefinition> NewSideMissions()
  {
    List<MissionManager.MissionDefinition> definitions = new List<MissionManager.MissionDefinition>();
    MissionManager.MissionDefinition beat = NewSideMission("Beat10", MissionManager.EMissionType.E_MISSION_TYPE_BEAT, 10, 0f);
    definitions.Add(beat);
    MissionManager.MissionDefinition kamikazes = NewSideMission("Kamikazes3", MissionManager.EMissionType.E_MISSION_TYPE_BEAT, 3, 30f);
    kamikazes.trackCharacterType = true;
    kamikazes.characterTypeMask = (1 << (int)Character.ECharacterType.E_BASIC_KAMIKAZE) | (1 << (int)Character.ECharacterType.E_SPEEDY_KAMIKAZE);
    definitions.Add(kamikazes);
    definitions.Add(NewSideMission("Cards2", MissionManager.EMissionType.E_MISSION_TYPE_COLLECT_CARDS, 2, 0f));
    definitions.Add(NewSideMission("Coins30", MissionManager.EMissionType.E_MISSION_TYPE_COLLECT_COINS, 30, 60f));
    definitions.Add(NewSideMission("Hut20", MissionManager.EMissionType.E_MISSION_TYPE_HUT, 0, 20f));
    return definitions;
  }

  private MissionManager.MissionDefinition NewSideMission(string name, MissionManager.EMissionType type, int amount, float duration)
  {
    MissionManager.MissionDefinition definition = new MissionManager.MissionDefinition();
    definition.name = name;
    definition.type = type;
    definition.amount = amount;
    definition.useDuration = duration > 0f;
    definition.duration = duration;
    return definition;
  }

  /// <summary>
  /// A table per difficulty, less likely to drop as the difficulty rises: food, stone coins, a
  /// longer-power token, a fire power card, a passive card.
  /// </summary>
  private LootTable NewLootTable(float noLootWeight)
  {
    LootTable table = new LootTable();
    Host.Set(table, "_noLootWeight", noLootWeight);
    FoodToken food = new FoodToken();
    Host.Set(food, "_foodEarn", 20);
    StoneCoinsToken coins = new StoneCoinsToken();
    Host.Set(coins, "_stoneCoins", 10);
    LongerPowerToken longer = new LongerPowerToken();
    Host.Set(longer, "_blockDuration", 5f);
    PowerCard card = new PowerCard();
    Host.Set(card, "_damage", 30);
    List<LootTable.LootEntry> entries = new List<LootTable.LootEntry>();
    entries.Add(NewLootEntry(food, 20f));
    entries.Add(NewLootEntry(coins, 30f));
    entries.Add(NewLootEntry(longer, 10f));
    entries.Add(NewLootEntry(card, 10f));
    entries.Add(NewLootEntry(new PassiveCard(), 10f));
    Host.Set(table, "_entries", entries);
    return table;
  }

  private static LootTable.LootEntry NewLootEntry(LootItem item, float weight)
  {
    LootTable.LootEntry entry = new LootTable.LootEntry();
    entry.item = item;
    entry.weight = weight;
    return entry;
  }

  /// <summary>
  /// A lootable: its controller, the collider a tap meets, a glow renderer, its sounds (drop, and
  /// collect for the cards), and the drop, idle and disappear animations and the loot effect it takes
  /// from FXManager.
  /// </summary>
  private GameObject NewLootablePrefab<T>(string name, params string[] soundFields) where T : ILootableItemController
  {
    GameObject prefab = Host.Prefab(name);
    T controller = prefab.AddComponent<T>();
    prefab.AddComponent<SphereCollider>();
    GameObject glow = new GameObject("Glow");
    glow.transform.parent = prefab.transform;
    MeshRenderer glowRenderer = glow.AddComponent<MeshRenderer>();
    glowRenderer.sharedMaterial = new Material();
    Host.Set(controller, "_glowRenderer", glowRenderer);
    foreach (string soundField in soundFields)
    {
      GameObject sound = new GameObject(soundField);
      sound.transform.parent = prefab.transform;
      Host.Set(controller, soundField, sound.AddComponent<SimpleFx>());
    }
    Host.Set(controller, "_onFloorDuration", 6f);
    Host.Set(controller, "_droppingRotationAnimPrefab", NewLootAnimationPrefab(name + "Drop", 0.5f));
    Host.Set(controller, "_idleAnimationPrefab", NewLootAnimationPrefab(name + "Idle", 1f));
    Host.Set(controller, "_disappearFxPrefab", NewLootAnimationPrefab(name + "Disappear", 0.3f));
    GameObject lootFx = Host.Prefab(name + "LootFx");
    Host.Set(lootFx.AddComponent<SimpleFx>(), "_duration", 0.3f);
    Host.Set(controller, "_lootFxPrefab", lootFx);
    return prefab;
  }

  private static GameObject NewLootAnimationPrefab(string name, float length)
  {
    GameObject prefab = Host.Prefab(name);
    AnimationClip clip = new AnimationClip();
    clip.name = name;
    clip.length = length;
    Animation animation = prefab.AddComponent<Animation>();
    animation.playAutomatically = false;
    animation.clip = clip;
    return prefab;
  }

  partial void HookLootAndMissionOutput()
  {
    LootablePowerCardController.OnLootedEvent -= PowerCardLooted;
    LootablePassiveCardController.OnLootedEvent -= PassiveCardLooted;
    LootableLongerPowerTokenController.OnClickedEvent -= LongerPowerTokenLooted;
    LootDrops.LootHasDroppedEvent += LootHasDropped;
    LootablePowerCardController.OnLootedEvent += PowerCardLooted;
    LootablePassiveCardController.OnLootedEvent += PassiveCardLooted;
    LootableLongerPowerTokenController.OnClickedEvent += LongerPowerTokenLooted;
    LootDrops.LootHasGoneEvent += LootHasGone;
    CavemenSingleton.AnimatedTextManager.TextWritten += LootTextWritten;
    Score.PointsHaveBeenEarnedEvent += PointsEarned;
    SideMissions.MissionHasSucceededEvent += SideMissionSucceeded;
    foreach (IMission mission in SideMissions.CurrentMissions)
    {
      if (mission is BeatMission)
      {
        ((BeatMission)mission).EventOnNewBeat += BeatProgress;
      }
      else if (mission is CollectCardsMission)
      {
        ((CollectCardsMission)mission).EventOnNewCollectCard += CardsProgress;
      }
      else if (mission is CollectCoinsMission)
      {
        ((CollectCoinsMission)mission).EventOnNewCollectCoin += CoinsProgress;
      }
    }
  }

  private void LootHasDropped(LootItem item, ILootableItemController lootable)
  {
    lootable.name = item.GetType().Name + "#" + (++_lootDrops);
    Log("loot dropped: " + lootable.name + " at " + lootable.GetComponent<Transform>().position);
  }

  private void PowerCardLooted(LootablePowerCardController lootable)
  {
    LootPicked(lootable, "power card " + lootable.ItemToLoot.EffectType + " " + lootable.ItemToLoot.ProjectileType);
  }

  private void PassiveCardLooted(LootablePassiveCardController lootable)
  {
    LootPicked(lootable, "passive card");
  }

  private void LongerPowerTokenLooted(LootableLongerPowerTokenController lootable)
  {
    LootPicked(lootable, "longer power token");
  }

  /// <summary>
  /// Food and stone coins tell their pickup only by the text they show over themselves.
  /// </summary>
  private void LootTextWritten(string text, string animationName, Transform target)
  {
    if (animationName == "FoodRegenFeedback" || animationName == "LootMoneyFeedback")
    {
      LootPicked(target.GetComponent<ILootableItemController>(), animationName == "FoodRegenFeedback" ? "food token +" + text : "stone coins +" + text);
    }
  }

  private void LootPicked(ILootableItemController lootable, string what)
  {
    if (SceneIsLive && lootable != null)
    {
      _lootPickedUp.Add(lootable);
      Log("loot picked up: " + what);
    }
  }

  private void LootHasGone(ILootableItemController lootable)
  {
    if (!_lootPickedUp.Remove(lootable))
    {
      Log("loot disappeared: " + lootable.name + " left on the floor");
    }
  }

  private void PointsEarned(int points, int multiplier, Hittable deadObject)
  {
    Log("points: +" + points + " (" + Score.NbPoints + ")");
  }

  private void SideMissionSucceeded(IMission mission)
  {
    Log("side mission succeeded: " + mission.Name);
  }

  private void BeatProgress(BeatMission mission, int count)
  {
    Log("side mission " + mission.Name + ": " + count + " / " + mission.BeatProperties.BeatNumber + " kills");
  }

  private void CardsProgress(CollectCardsMission mission, int count)
  {
    Log("side mission " + mission.Name + ": " + count + " / " + mission.CollectCardsProperties.NbCard + " cards");
  }

  private void CoinsProgress(CollectCoinsMission mission, int count)
  {
    Log("side mission " + mission.Name + ": " + count + " / " + mission.CollectCoinsProperties.NbCoins + " coins");
  }
}
