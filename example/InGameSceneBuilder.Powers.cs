/*
 * Builds the scene's power system and logs what it does. Each object is made by creating
 * GameObjects, adding components and writing their private fields by name through Host.Set.
 * BuildPowers assigns Powers before SetPowerManagerFields fills it, so that order has to stay.
 * HookPowerOutput needs BuildPowers to have run first, because it subscribes to Rain. The last
 * delegates handed to PowerController's static events are kept in static fields, so each later
 * scene can take them off before adding its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The powers' part of the in-game scene: PowerManager with its prefabs and settings, ProjectilesRain,
/// the deck with its power cards, the cursor and touch input with the double-slide gesture, the
/// automatic defence, the longer-power token manager and the deck valuation; and the output of
/// powers launched, their hits and the kills they make.
/// </summary>
public partial class InGameSceneBuilder
{
  public PowerManager Powers;
  public ProjectilesRain Rain;
  public DeckManager Deck;
  public DoubleSlideDownGesture SlideGesture;
  /// <summary>
  /// global:: names the component type, because this class also has a member called
  /// AutomaticDefence, which is read in BuildPowers.
  /// </summary>
  public global::AutomaticDefence Defence;
  public LongerPowerTokenManager LongerPowerTokens;

  // Cooldown of a local shot per projectile type, and how long a card lasts per rarity (elite: for
  // good), in seconds.
  public float ClubCooldown = 1.0f;
  public float StoneCooldown = 2.0f;
  /// <summary>
  /// These values are read only once, when SetPowerManagerFields copies them into PowerManager's
  /// tables during BuildPowers. Changing them after the build leaves the tables as they were.
  /// </summary>
  public float CommonCardDuration = 40.0f;
  public float RareCardDuration = 60.0f;

  // The hooks of the last scene built, taken off the static events when the next one hooks its own.
  private static Action<GameObject, PowerCard> _lastPowerLaunchHook;
  private static Action<GameObject, PowerCard> _lastPowerHitHook;
  private static Action<GameObject, PowerCard> _lastPowerHitGroundHook;

  partial void BuildPowers()
  {
    GameObject powersObject = new GameObject("Powers");
    Powers = powersObject.AddComponent<PowerManager>();
    // Powers must already be assigned here, since every write in SetPowerManagerFields targets it.
    SetPowerManagerFields();

    GameObject rainObject = new GameObject("ProjectilesRain");
    Rain = rainObject.AddComponent<ProjectilesRain>();
    GameObject rainSound = new GameObject("RainSound");
    rainSound.transform.parent = rainObject.transform;
    Host.Set(Rain, "_soundGlobal", rainSound.AddComponent<SimpleFx>());
    GameObject explosionPrefab = Host.Prefab("RainExplosion");
    // The explosion prefab gets a trigger collider and TriggersAreaDetection, and the pool below
    // is built from it with a size of 10 and AutoGrowablePool set.
    explosionPrefab.AddComponent<SphereCollider>().isTrigger = true;
    explosionPrefab.AddComponent<TriggersAreaDetection>();
    Pool explosionPool = new Pool();
    explosionPool.Prefab = explosionPrefab;
    explosionPool.PoolSize = 10;
    explosionPool.AutoGrowablePool = true;
    Host.Set(Rain, "_explosionDetectionPool", explosionPool);

    GameObject deckObject = new GameObject("Deck");
    Deck = deckObject.AddComponent<DeckManager>();
    List<PowerCard> cards = new List<PowerCard>();
    // The three cards hold one of each rarity: COMMON, RARE and ELITE. Each one therefore has a
    // matching entry in the duration table (40 s, 60 s and 0).
    cards.Add(NewPowerCard(PowerCard.EEffectType.FIRE, PowerCard.EProjectileType.CLUB, PowerCard.ERarity.COMMON, 3, 40, 1.0f));
    cards.Add(NewPowerCard(PowerCard.EEffectType.ICE, PowerCard.EProjectileType.STONE, PowerCard.ERarity.RARE, 4, 60, 1.5f));
    cards.Add(NewPowerCard(PowerCard.EEffectType.PIERCING, PowerCard.EProjectileType.CLUB, PowerCard.ERarity.ELITE, 2, 30, 1.0f));
    Host.Set(Deck, "_powerCards", cards);
    deckObject.AddComponent<PlayerCardAutoSelection>();
    LongerPowerTokens = deckObject.AddComponent<LongerPowerTokenManager>();

    GameObject inputObject = new GameObject("InGameInput");
    inputObject.AddComponent<InGameInputController>();
    SlideGesture = inputObject.AddComponent<DoubleSlideDownGesture>();
    // The double-slide gesture is tied to the global power type rather than to a local shot.
    Host.Set(SlideGesture, "LinkedPowerType", PowerController.EPowerType.E_GLOBAL);

    GameObject defenceObject = new GameObject("AutomaticDefence");
    Defence = defenceObject.AddComponent<global::AutomaticDefence>();
    // The component exists either way; the AutomaticDefence member only decides whether it starts
    // enabled.
    Defence.enabled = AutomaticDefence;
  }

  /// <summary>
  /// A power card as the scene's deck holds it.
  /// </summary>
  public static PowerCard NewPowerCard(PowerCard.EEffectType effect, PowerCard.EProjectileType projectile, PowerCard.ERarity rarity, int strength, int damage, float cooldownGlobal)
  {
    // Every value is written straight into PowerCard's private fields, so the card is set up
    // without going through any of PowerCard's own methods.
    PowerCard card = new PowerCard();
    Host.Set(card, "_effectType", effect);
    Host.Set(card, "_projectileType", projectile);
    Host.Set(card, "_rarity", rarity);
    Host.Set(card, "_strength", strength);
    Host.Set(card, "_damage", damage);
    Host.Set(card, "_cooldownGlobal", cooldownGlobal);
    return card;
  }

  private void SetPowerManagerFields()
  {
    List<Color> rarityColors = new List<Color>();
    // The colours have no rarity stored with them. Only their place in the list (white, blue,
    // magenta) links each one to a rarity.
    rarityColors.Add(Color.white);
    rarityColors.Add(Color.blue);
    rarityColors.Add(Color.magenta);
    Host.Set(Powers, "_powerFeedbackColorByRarity", rarityColors);
    // Eight scale factors are keyed only by position. Positions 0 and 1 are both 1.0, and each
    // later one adds 0.2, reaching 2.2 at position 7.
    Host.Set(Powers, "_scaleFxFromStrength", new float[] { 1.0f, 1.0f, 1.2f, 1.4f, 1.6f, 1.8f, 2.0f, 2.2f });
    Host.Set(Powers, "_frozenColor", new Color(0.6f, 0.8f, 1.0f));

    List<PowerManager.SimpleFXGameObjectsAssociation> fxPrefabs = new List<PowerManager.SimpleFXGameObjectsAssociation>();
    List<PowerManager.PowerEffectsMeshAssociation> meshes = new List<PowerManager.PowerEffectsMeshAssociation>();
    List<PowerManager.PowerHitEffectsAssociation> hitEffects = new List<PowerManager.PowerHitEffectsAssociation>();
    // For each effect type this builds one FX prefab, one hit prefab and a mesh prefab for every
    // projectile type. The three lists therefore end up in enum order with one entry per effect.
    // For example, FIRE with CLUB gives a prefab named "PowerMesh_FIRE_CLUB".
    foreach (PowerCard.EEffectType effect in Enum.GetValues(typeof(PowerCard.EEffectType)))
    {
      PowerManager.SimpleFxStrengthAssociation fxModel = new PowerManager.SimpleFxStrengthAssociation();
      Host.Set(fxModel, "_prefabFXModel", PowerFxPrefab("PowerFx_" + effect, 5.0f, true));
      PowerManager.SimpleFXGameObjectsAssociation fx = new PowerManager.SimpleFXGameObjectsAssociation();
      Host.Set(fx, "_effectType", effect);
      Host.Set(fx, "_prefabFXModel", fxModel);
      fxPrefabs.Add(fx);

      List<PowerManager.PowerEffectsTypeMeshAssociation> meshByType = new List<PowerManager.PowerEffectsTypeMeshAssociation>();
      foreach (PowerCard.EProjectileType projectile in Enum.GetValues(typeof(PowerCard.EProjectileType)))
      {
        GameObject meshPrefab = Host.Prefab("PowerMesh_" + effect + "_" + projectile);
        meshPrefab.AddComponent<PowerMeshAndFx>();
        PowerManager.PowerEffectsTypeMeshAssociation meshOfType = new PowerManager.PowerEffectsTypeMeshAssociation();
        Host.Set(meshOfType, "_type", projectile);
        Host.Set(meshOfType, "_prefabMeshModel", meshPrefab);
        meshByType.Add(meshOfType);
      }
      PowerManager.PowerEffectsMeshAssociation mesh = new PowerManager.PowerEffectsMeshAssociation();
      Host.Set(mesh, "_effectType", effect);
      Host.Set(mesh, "_prefabMeshEffectsType", meshByType);
      meshes.Add(mesh);

      PowerManager.PowerHitEffectsAssociation hit = new PowerManager.PowerHitEffectsAssociation();
      Host.Set(hit, "_effectType", effect);
      Host.Set(hit, "_prefabHitEffectsType", PowerFxPrefab("PowerHit_" + effect, 0.5f, true));
      hitEffects.Add(hit);
    }
    Host.Set(Powers, "_fxPrefabs", fxPrefabs);
    Host.Set(Powers, "_powerEffectsMeshes", meshes);
    Host.Set(Powers, "_powerHitEffects", hitEffects);

    // Camera shakes are keyed by projectile type only. They are built with particles off and a 0.3
    // s SimpleFx.
    List<PowerManager.CameraShakeFxProjectileAssociation> shakes = new List<PowerManager.CameraShakeFxProjectileAssociation>();
    foreach (PowerCard.EProjectileType projectile in Enum.GetValues(typeof(PowerCard.EProjectileType)))
    {
      PowerManager.CameraShakeFxProjectileAssociation shake = new PowerManager.CameraShakeFxProjectileAssociation();
      Host.Set(shake, "_prefab", PowerFxPrefab("CameraShake_" + projectile, 0.3f, false));
      Host.Set(shake, "_projectileType", projectile);
      shakes.Add(shake);
    }
    Host.Set(Powers, "_cameraFXPrefabs", shakes);

    PowerManager.PowerEffectsInformations infos = new PowerManager.PowerEffectsInformations();
    Host.Set(infos, "_powerSource", PowerController.ELaunchSource.E_HUT);
    // Only CLUB and STONE get an entry here, taken from ClubCooldown and StoneCooldown. Any other
    // projectile type gets no cooldown entry.
    List<PowerManager.PowerTypeFloatAssociation> cooldowns = new List<PowerManager.PowerTypeFloatAssociation>();
    cooldowns.Add(PowerCooldown(PowerCard.EProjectileType.CLUB, ClubCooldown));
    cooldowns.Add(PowerCooldown(PowerCard.EProjectileType.STONE, StoneCooldown));
    Host.Set(infos, "_powerCooldowns", cooldowns);
    List<PowerManager.PowerRarityFloatAssociation> durations = new List<PowerManager.PowerRarityFloatAssociation>();
    durations.Add(PowerDuration(PowerCard.ERarity.COMMON, CommonCardDuration));
    durations.Add(PowerDuration(PowerCard.ERarity.RARE, RareCardDuration));
    durations.Add(PowerDuration(PowerCard.ERarity.ELITE, 0.0f));
    Host.Set(infos, "_powerDurationByRarity", durations);
    Host.Set(infos, "_projectileSpeedLaser", 15.0f);
    Host.Set(infos, "_projectileSpeedRocket", 12.0f);
    Host.Set(Powers, "_powerEffectsInfos", infos);
  }

  private static GameObject PowerFxPrefab(string name, float duration, bool withParticles)
  {
    // The particle system is optional, but every FX prefab gets a SimpleFx holding the given
    // duration.
    GameObject prefab = Host.Prefab(name);
    if (withParticles)
    {
      prefab.AddComponent<ParticleSystem>();
    }
    Host.Set(prefab.AddComponent<SimpleFx>(), "_duration", duration);
    return prefab;
  }

  private static PowerManager.PowerTypeFloatAssociation PowerCooldown(PowerCard.EProjectileType projectile, float seconds)
  {
    PowerManager.PowerTypeFloatAssociation cooldown = new PowerManager.PowerTypeFloatAssociation();
    Host.Set(cooldown, "_type", projectile);
    Host.Set(cooldown, "_value", seconds);
    return cooldown;
  }

  private static PowerManager.PowerRarityFloatAssociation PowerDuration(PowerCard.ERarity rarity, float seconds)
  {
    PowerManager.PowerRarityFloatAssociation duration = new PowerManager.PowerRarityFloatAssociation();
    Host.Set(duration, "_rarity", rarity);
    Host.Set(duration, "_value", seconds);
    return duration;
  }

  partial void HookPowerOutput()
  {
    // The previous scene's delegates are removed before the new ones are added. Without this, the
    // static events would keep the old handlers, and each launch or hit would be logged once per
    // scene built.
    PowerController.OnPowerLaunchAction -= _lastPowerLaunchHook;
    PowerController.OnPowerHitAction -= _lastPowerHitHook;
    PowerController.OnPowerHitGroundAction -= _lastPowerHitGroundHook;
    _lastPowerLaunchHook = delegate(GameObject projectile, PowerCard card)
    {
      Log("power launched: " + card.EffectType + " " + card.ProjectileType + " (" + card.Rarity + ", strength " + card.Strength + ")");
    };
    _lastPowerHitHook = delegate(GameObject projectile, PowerCard card)
    {
      // The logged damage is the card's damage times the boost for its effect type, cut to an int
      // by the cast. For example, damage 30 with a factor of 1.25 gives 37.5, which logs as 37.
      int damage = (int)(card.Damage * PowerController.BoostFactorsByType[card.EffectType]);
      Log("power hit: " + card.EffectType + " " + card.ProjectileType + ", damage " + damage + " at " + PowerGroundPosition(projectile));
    };
    _lastPowerHitGroundHook = delegate(GameObject projectile, PowerCard card)
    {
      Log("power hit the ground: " + card.EffectType + " " + card.ProjectileType + " at " + PowerGroundPosition(projectile));
    };
    PowerController.OnPowerLaunchAction += _lastPowerLaunchHook;
    PowerController.OnPowerHitAction += _lastPowerHitHook;
    PowerController.OnPowerHitGroundAction += _lastPowerHitGroundHook;

    // Unlike the PowerController handlers, this one is not stored. It stays on this Rain instance
    // only.
    Rain.RainHasEnded += delegate(PowerController.EPowerType type)
    {
      Log("rain ended (" + type + ")");
    };

    PowerKillAnalizer kills = new PowerKillAnalizer();
    kills.Handler += delegate(IEventAnalyzerCaveman sender, EventData data)
    {
      // The cast assumes this analyzer only raises PowerKillEventData. Any other EventData would
      // throw InvalidCastException here.
      PowerKillEventData kill = (PowerKillEventData)data;
      Log("power kill: " + kill.CharacType + " by " + kill.EffectType + " " + kill.ProjectileType + " (" + kill.PowerType + ")");
    };
  }

  private static string PowerGroundPosition(GameObject projectile)
  {
    // Only x and z are reported, since y is dropped. Each is rounded to one decimal with the
    // invariant culture, so the separator is always a dot: (3.46, 0, -2.04) gives "(3.5, -2.0)".
    Vector3 position = projectile.transform.position;
    return "(" + position.x.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + ", " + position.z.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + ")";
  }
}
