/*
 * Builds the hut, bunker, range rings, victory flag and HUD of the in-game scene out of plain
 * GameObjects, and logs what happens to them. BuildHutAndBunker first makes the scene object and
 * its components, then calls the builders in an order they depend on: BuildRanges centres the
 * rings on BunkerObject, so BuildBunker must run first, and BuildHud aims the resume button at
 * Scene, so the scene object must already exist. DamageChild, DamageRenderer, DamageHitPoints and
 * DamageButton make the pieces that repeat. HookDamageOutput subscribes to the hut's, the enemies'
 * and the mission's events, and its handlers share one dictionary of last-seen hit points to tell
 * hits from heals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The damage part of the in-game scene: the scene object (InGameScene), the armor ratios and the
/// enemies' difficulty settings, the hut with its life bar and the bunker beside it, the range rings,
/// the victory flag and the HUD (its buttons send their messages to the HUD as NGUI does).
/// </summary>
public partial class InGameSceneBuilder
{
  /// <summary>
  /// The anchor for the buildings: the bunker stands 3 units along +x from it and the victory flag
  /// 2 units along -x, so with the default (0,0,-3) they are at (3,0,-3) and (-2,0,-3).
  /// </summary>
  public Vector3 HutPosition = new Vector3(0f, 0f, -3f);
  public Hut Hut;
  public Bunker Bunker;
  /// <summary>
  /// Set by BuildHutAndBunker before BuildHud runs, because the pause panel's resume button sends
  /// its message to this object.
  /// </summary>
  public InGameScene Scene;
  public EnemiesGlobalSettings EnemiesSettings;
  public AirSupportManager AirSupport;
  public GameObject NormalFlagObject, RussianFlagObject;
  public HUDInGameBFFControl Hud;
  public UIButton PauseButton, BunkerButton, ZoomButton, AirSupportHudButton, WeaponMenuButton;
  public UIButton ResumeButton, ExitButton, MenuButton, TryAgainButton;
  public GameObject RescueTeamButton;

  partial void BuildHutAndBunker()
  {
    GameObject sceneObject = new GameObject("InGameScene");
    Scene = sceneObject.AddComponent<InGameScene>();

    ArmorRatioTable armorRatios = sceneObject.AddComponent<ArmorRatioTable>();
    // Three armor types, each with one weakness (ratio 2) and one resistance (ratio 0.5): fighters
    // take double from piercing and half from ice, kamikazes double from ice and half from fire,
    // bombers double from fire and half from piercing.
    Host.Set(armorRatios, "_ratios", new List<ArmorRatioTable.ArmorRatio>()
    {
      DamageArmorRatio(HittableArmorType.E_FIGHTER, PowerCard.EEffectType.PIERCING, 2f),
      DamageArmorRatio(HittableArmorType.E_FIGHTER, PowerCard.EEffectType.ICE, 0.5f),
      DamageArmorRatio(HittableArmorType.E_KAMIKAZE, PowerCard.EEffectType.ICE, 2f),
      DamageArmorRatio(HittableArmorType.E_KAMIKAZE, PowerCard.EEffectType.FIRE, 0.5f),
      DamageArmorRatio(HittableArmorType.E_BOMBER, PowerCard.EEffectType.FIRE, 2f),
      DamageArmorRatio(HittableArmorType.E_BOMBER, PowerCard.EEffectType.PIERCING, 0.5f),
    });
    EnemiesSettings = sceneObject.AddComponent<EnemiesGlobalSettings>();
    AirSupport = sceneObject.AddComponent<AirSupportManager>();
    // The bunker's sounds are played through the scene's audio manager.
    sceneObject.AddComponent<AudioManager>();

    // BuildRanges reads BunkerObject's position, so it must come after BuildBunker.
    BuildHut();
    BuildBunker();
    BuildRanges();
    BuildVictoryFlag();
    BuildHud();
  }

  /// <summary>
  /// One row of the armor table; the three fields together say how much an effect's damage is
  /// scaled against an armor type.
  /// </summary>
  private ArmorRatioTable.ArmorRatio DamageArmorRatio(HittableArmorType armor, PowerCard.EEffectType effect, float ratio)
  {
    ArmorRatioTable.ArmorRatio entry = new ArmorRatioTable.ArmorRatio();
    entry.armorType = armor;
    entry.effectType = effect;
    entry.ratio = ratio;
    return entry;
  }

  /// <summary>
  /// The child is parented first and then put at local zero, so it starts exactly where its parent
  /// stands; callers that need an offset set localPosition afterwards.
  /// </summary>
  private GameObject DamageChild(GameObject parent, string name)
  {
    GameObject child = new GameObject(name);
    child.transform.parent = parent.transform;
    child.transform.localPosition = Vector3.zero;
    return child;
  }

  /// <summary>
  /// Each call gives the renderer its own new white material, so tinting one bar or building never
  /// changes another.
  /// </summary>
  private MeshRenderer DamageRenderer(GameObject owner)
  {
    MeshRenderer meshRenderer = owner.AddComponent<MeshRenderer>();
    meshRenderer.sharedMaterial = new Material();
    meshRenderer.sharedMaterial.color = Color.white;
    return meshRenderer;
  }

  /// <summary>
  /// Maximum and current hit points get the same value, so the hittable starts at full life; the
  /// armor type picks its row in the armor table.
  /// </summary>
  private void DamageHitPoints(Hittable hittable, int hitPoints, HittableArmorType armor)
  {
    Host.Set(hittable.hitPointProperties, "_maxHp", hitPoints);
    Host.Set(hittable.hitPointProperties, "_currentHp", hitPoints);
    Host.Set(hittable.hitPointProperties, "_armorType", armor);
  }

  private void BuildHut()
  {
    // The hut has 100 hit points with building armor.
    HutObject = new GameObject("Hut");
    HutObject.transform.position = HutPosition;
    DamageRenderer(HutObject);
    Hut = HutObject.AddComponent<Hut>();
    DamageHitPoints(Hut, 100, HittableArmorType.E_BUILDING);

    GameObject startPoint = DamageChild(HutObject, "StartPoint");
    // One unit along +z from the hut, towards the grid that starts at z = 0: with the default hut
    // position the start point is at world (0,0,-2).
    startPoint.transform.localPosition = new Vector3(0f, 0f, 1f);
    Hut.__temporaryStartPoint = startPoint.transform;
    List<Transform> dummies = new List<Transform>();
    // Three power start points one unit below the hut, at local x = -1, 0 and 1.
    for (int i = 0; i < 3; i++)
    {
      GameObject dummy = DamageChild(HutObject, "PowerStart" + i);
      dummy.transform.localPosition = new Vector3(i - 1f, -1f, 0f);
      dummies.Add(dummy.transform);
    }
    Host.Set(Hut, "_startingPowerDummies", dummies);
    // The corners of the rectangle given to the hut as its enemy target area, from (-1,0) to
    // (1,2).
    Host.Set(Hut, "_enemyTargetBottomLeft", new Vector2(-1f, 0f));
    Host.Set(Hut, "_enemyTargetTopRight", new Vector2(1f, 2f));
    Host.Set(Hut, "_curRenderer", HutObject.GetComponent<MeshRenderer>());
    Host.Set(Hut, "_starsTransform", HutObject.transform);

    GameObject soundImpact = DamageChild(HutObject, "SoundImpact");
    Host.Set(Hut, "_soundImpact", soundImpact.AddComponent<SimpleFx>());
    GameObject foodRegen = DamageChild(HutObject, "FoodRegenFeedback");
    // The regeneration glow lasts until the hut stops it.
    SimpleFx foodRegenFx = foodRegen.AddComponent<SimpleFx>();
    Host.Set(foodRegenFx, "_duration", 3600f);
    Host.Set(Hut, "_foodRegenFeedback", foodRegenFx);

    // The hut's onomatopoeia sprites are made inactive.
    List<GameObject> onomatopoeias = new List<GameObject>();
    foreach (string word in new string[] { "Bonk", "Crack", "Thud" })
    {
      GameObject sprite = DamageChild(HutObject, word);
      sprite.AddComponent<UISprite>();
      sprite.SetActive(false);
      onomatopoeias.Add(sprite);
    }
    Host.Set(Hut, "_onomatopoeiaList", onomatopoeias);
    Host.Set(Hut, "_onomatopoeiaScaleCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));

    GameObject energy = DamageChild(HutObject, "DamageEnergy");
    Host.Set(Hut, "_damageEnergy", energy.AddComponent<UISprite>());
    energy.SetActive(false);
    // The damage energy sprite's scale curve rises from 0 to 1 at half its time and falls back to
    // 0 at the end.
    Host.Set(Hut, "_damageEnergyScale", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));

    // The life bar over the hut, with the trailing damage bar behind it.
    GeometryLifeController life = HutObject.AddComponent<GeometryLifeController>();
    GameObject lifeBar = DamageChild(HutObject, "LifeBar");
    // The life bar floats 3 units above the hut; its two bars sit at the life bar's origin, each
    // with its own renderer.
    lifeBar.transform.localPosition = new Vector3(0f, 3f, 0f);
    GameObject hpBar = DamageChild(lifeBar, "HpBar");
    GameObject damageBar = DamageChild(lifeBar, "DamageBar");
    life._hittableObject = Hut;
    life._lifeBar = lifeBar;
    life._hpBarTransform = hpBar.transform;
    life._hpBarRenderer = DamageRenderer(hpBar);
    life._degatsBarTransform = damageBar.transform;
    life._degatsBarRenderer = DamageRenderer(damageBar);
  }

  private void BuildBunker()
  {
    BunkerObject = new GameObject("Bunker");
    // With the default HutPosition this puts the bunker at (3,0,-3).
    BunkerObject.transform.position = HutPosition + new Vector3(3f, 0f, 0f);
    Bunker = BunkerObject.AddComponent<Bunker>();
    DamageHitPoints(Bunker, 100, HittableArmorType.E_BUILDING);
    GameObject startPoint = DamageChild(BunkerObject, "StartPoint");
    Bunker.__temporaryStartPoint = startPoint.transform;
    // Three inactive-by-nothing children, one per state of the bunker, handed to the Bunker as its
    // healthy, damaged and critical looks.
    Host.Set(Bunker, "healthyBunker", DamageChild(BunkerObject, "HealthyBunker"));
    Host.Set(Bunker, "damagedBunker", DamageChild(BunkerObject, "DamagedBunker"));
    Host.Set(Bunker, "criticalBunker", DamageChild(BunkerObject, "CriticalBunker"));
    // Empty clips that carry only a name, enough for the bunker to pick and play one through the
    // audio manager.
    AudioClip clip1 = new AudioClip();
    clip1.name = "BunkerDamaged";
    AudioClip clip2 = new AudioClip();
    clip2.name = "BunkerCritical";
    Host.Set(Bunker, "destructionClip1", clip1);
    Host.Set(Bunker, "destructionClip2", clip2);
  }

  private void BuildRanges()
  {
    // The terrain the rings lie on: the field and its surroundings, rising gently away from the hut.
    GameObject terrainObject = new GameObject("Terrain");
    // The terrain covers x from -20 to 20 and z from -20 to 25; the height function takes local
    // coordinates, so the ground is flat up to local z 15 (world z -5) and then climbs 0.05 per
    // unit, reaching 1.5 at the far edge (local z 45).
    terrainObject.transform.position = new Vector3(-20f, 0f, -20f);
    TerrainData terrainData = new TerrainData();
    terrainData.size = new Vector3(40f, 10f, 45f);
    terrainData.HeightFunction = delegate (float x, float z) { return z < 15f ? 0f : (z - 15f) * 0.05f; };
    terrainObject.AddComponent<Terrain>().terrainData = terrainData;

    // One dot: a child with the renderer whose material the ring shares.
    GameObject dotPrefab = Host.Prefab("RangeDot");
    GameObject dotMesh = new GameObject("Mesh");
    dotMesh.transform.parent = dotPrefab.transform;
    // The dot's mesh is flattened to 0.5 by 0.2 on the ground.
    dotMesh.transform.localScale = new Vector3(0.5f, 1f, 0.2f);
    DamageRenderer(dotMesh);

    GameObject ranges = new GameObject("Ranges");
    // The rings are centred on the bunker, so BunkerObject must already exist.
    ranges.transform.position = BunkerObject.transform.position;
    // One RangeFeedback per range, short and long, both drawing the same dot prefab with the same
    // blink curve rising to 1 at half time and back to 0.
    foreach (RangeData.ERange eRange in new RangeData.ERange[] { RangeData.ERange.E_RANGE_SHORT, RangeData.ERange.E_RANGE_LONG })
    {
      GameObject rangeObject = DamageChild(ranges, "Range" + eRange);
      RangeFeedback range = rangeObject.AddComponent<RangeFeedback>();
      Host.Set(range, "_eRange", eRange);
      Host.Set(range, "_dotPrefab", dotPrefab);
      Host.Set(range, "_blinkingCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
    }
  }

  private void BuildVictoryFlag()
  {
    GameObject flagObject = new GameObject("VictoryFlag");
    flagObject.transform.position = HutPosition + new Vector3(-2f, 0f, 0f);
    VictoryFlag flag = flagObject.AddComponent<VictoryFlag>();
    NormalFlagObject = DamageFlag(flagObject, "NormalFlag");
    RussianFlagObject = DamageFlag(flagObject, "RussianFlag");
    Host.Set(flag, "_normalFlag", NormalFlagObject);
    Host.Set(flag, "_russianFlag", RussianFlagObject);
  }

  /// <summary>
  /// Each flag is an inactive child holding a 1.5-second raise clip that does not play on its own;
  /// HookDamageOutput later tells which flag was raised from activeSelf.
  /// </summary>
  private GameObject DamageFlag(GameObject parent, string name)
  {
    GameObject flag = DamageChild(parent, name);
    AnimationClip raise = new AnimationClip();
    raise.name = "FlagRaise";
    raise.length = 1.5f;
    Animation animation = flag.AddComponent<Animation>();
    animation.AddClip(raise, raise.name);
    animation.clip = raise;
    animation.playAutomatically = false;
    flag.SetActive(false);
    return flag;
  }

  private void BuildHud()
  {
    GameObject rootObject = new GameObject("UI Root (HUD)");
    UIRoot root = rootObject.AddComponent<UIRoot>();
    // NGUI's root scales the HUD to a fixed height of 640.
    root.manualHeight = 640;
    GameObject cameraObject = DamageChild(rootObject, "HUDCamera");
    Camera hudCamera = cameraObject.AddComponent<Camera>();

    GameObject hudObject = DamageChild(rootObject, "HUDInGame");
    Hud = hudObject.AddComponent<HUDInGameBFFControl>();
    Hud.Camera_HUD = hudCamera;

    GameObject anchor = DamageChild(hudObject, "PopupAnchor");
    Hud.refAnchorForPanels = anchor.AddComponent<UIAnchor>();
    Hud.controlAnchor = DamageChild(hudObject, "ControlAnchor").AddComponent<UIAnchor>();

    GameObject permanent = DamageChild(hudObject, "PermanentPanel");
    Hud.permanentPanel = permanent.AddComponent<UIPanel>();
    // Each permanent button sends its named message to the HUD object when clicked, as NGUI's
    // UIButtonMessage does.
    PauseButton = DamageButton(permanent, "PauseButton", hudObject, "PauseButtonClick");
    BunkerButton = DamageButton(permanent, "BunkerButton", hudObject, "BunkerLifeButtonClick");
    Hud._BunkerLifeSprite = DamageChild(BunkerButton.gameObject, "BunkerLife").AddComponent<UIFilledSprite>();
    ZoomButton = DamageButton(permanent, "ZoomButton", hudObject, "onAskZoom");
    AirSupportHudButton = DamageButton(permanent, "AirSupportButton", hudObject, "AirSupportButtonClick");
    Hud.AirSupportButton = AirSupportHudButton;
    Host.Set(Hud, "_airSupportFilledSprite", DamageChild(AirSupportHudButton.gameObject, "AirSupportFill").AddComponent<UIFilledSprite>());
    WeaponMenuButton = DamageButton(permanent, "WeaponMenuButton", hudObject, "OnWeaponMenuButtonClick");

    // The rescue team button starts hidden, with its timer sprite already under it.
    RescueTeamButton = DamageChild(permanent, "RescueTeamButton");
    DamageChild(RescueTeamButton, "RescueTeamTimer").AddComponent<UIFilledSprite>();
    RescueTeamButton.SetActive(false);
    Hud.rescueTeamButton = RescueTeamButton;

    GameObject hudWidth = DamageChild(permanent, "HUDWidth");
    // A sprite scaled 160 by 640 that the HUD reads as its width reference.
    hudWidth.transform.localScale = new Vector3(160f, 640f, 1f);
    Hud.RefSpriteForHUDWidth = hudWidth.AddComponent<UISprite>();

    ScoreHUD score = new ScoreHUD();
    score.scorePoint = DamageChild(permanent, "ScorePoint").AddComponent<UILabel>();
    score.dollarAmount = DamageChild(permanent, "DollarAmount").AddComponent<UILabel>();
    score.multiplierCombo = DamageChild(permanent, "MultiplierCombo").AddComponent<UILabel>();
    score.multiplier2 = DamageChild(permanent, "Multiplier2").AddComponent<UISprite>();
    score.multiplier3 = DamageChild(permanent, "Multiplier3").AddComponent<UISprite>();
    score.multiplier4 = DamageChild(permanent, "Multiplier4").AddComponent<UISprite>();
    score.multiplier5 = DamageChild(permanent, "Multiplier5").AddComponent<UISprite>();
    Hud.scoreHud = score;
    // The "+N" that pops up by the score and fades, from a pool that the HUD starts.
    GameObject scoreLabel = Host.Prefab("ScoreLabel");
    scoreLabel.AddComponent<UILabel>();
    scoreLabel.AddComponent<TweenAlpha>().to = 0f;
    scoreLabel.AddComponent<TweenScale>();
    scoreLabel.AddComponent<TweenPosition>();
    // The pool hands out copies of the score label prefab, which fades to alpha 0 through its
    // TweenAlpha.
    Hud.scoreLabelsPool = new Pool();
    Hud.scoreLabelsPool.Prefab = scoreLabel;
    // Two start offsets mirrored left and right, each 40 below the score.
    Hud.scoreTweenStartPositionOffsets = new List<Vector3>() { new Vector3(-40f, -40f, 0f), new Vector3(40f, -40f, 0f) };

    GameObject cardEffects = DamageChild(permanent, "CardEffects");
    HUDInGameCardEffectManager cardEffectManager = cardEffects.AddComponent<HUDInGameCardEffectManager>();
    Host.Set(cardEffectManager, "_foodRegenIcon", DamageChild(cardEffects, "FoodRegenIcon"));

    GameObject banner = DamageChild(hudObject, "BannerTop");
    Hud.bannerTop = banner.AddComponent<UIPanel>();
    banner.AddComponent<TopBannerScreenEvents>();
    banner.SetActive(false);

    GameObject pause = DamageChild(hudObject, "PausePanel");
    Hud.pausePanel = pause.AddComponent<UIPanel>();
    pause.AddComponent<PauseCavemenScreen>();
    // Resume is answered by the scene object, exit by the HUD, and menu and try again by the pause
    // panel itself.
    ResumeButton = DamageButton(pause, "ResumeButton", Scene.gameObject, "ResumeButtonClick");
    ExitButton = DamageButton(pause, "ExitButton", hudObject, "ConfirmExit");
    MenuButton = DamageButton(pause, "MenuButton", pause, "BackToMenuButtonClick");
    TryAgainButton = DamageButton(pause, "TryAgainButton", pause, "TryAgainButtonClick");
    pause.SetActive(false);

    // The four popup panels start hidden; DamageHiddenPanel adds the UIPanel before hiding the
    // object.
    Hud.weaponPanel = DamageHiddenPanel(hudObject, "WeaponPanel");
    Hud.upgradePanel = DamageHiddenPanel(hudObject, "UpgradePanel");
    Hud.airSupportPanel = DamageHiddenPanel(hudObject, "AirSupportPanel");
    Hud.resultScreenPanel = DamageHiddenPanel(hudObject, "ResultScreenPanel");
    // The border icons are placed in the permanent panel.
    Hud.refPanelForBorderIcons = Hud.permanentPanel;

    GameObject victory = DamageChild(hudObject, "VictoryPanel");
    victory.SetActive(false);
    Host.Set(Hud, "_victoryPanel", victory);

    Hud.PopupConfirmExit = DamagePopupConfirm();
  }

  private UIPanel DamageHiddenPanel(GameObject parent, string name)
  {
    GameObject panel = DamageChild(parent, name);
    UIPanel uiPanel = panel.AddComponent<UIPanel>();
    panel.SetActive(false);
    return uiPanel;
  }

  /// <summary>
  /// Adds a sprite, a button and a UIButtonMessage that sends functionName to target on click; only
  /// the UIButton is returned, and the message is found again with GetComponent, as
  /// DamagePopupConfirm does for the yes button.
  /// </summary>
  private UIButton DamageButton(GameObject parent, string name, GameObject target, string functionName)
  {
    GameObject buttonObject = DamageChild(parent, name);
    buttonObject.AddComponent<UISprite>();
    UIButton button = buttonObject.AddComponent<UIButton>();
    UIButtonMessage message = buttonObject.AddComponent<UIButtonMessage>();
    message.target = target;
    message.functionName = functionName;
    return button;
  }

  /// <summary>
  /// The exit confirmation: a popup asset that NotificationsManager copies under the HUD's anchor.
  /// </summary>
  private PopupConfirm DamagePopupConfirm()
  {
    // The popup prefab has a title and a description label; its yes and no buttons send OnClickYes
    // and OnClickNo to the popup itself.
    GameObject popupObject = Host.Prefab("PopupConfirmExit");
    PopupConfirm popup = popupObject.AddComponent<PopupConfirm>();
    GameObject title = DamageChild(popupObject, "Title");
    popup.titleLabel = title.AddComponent<UILabel>();
    title.AddComponent<UILabelValbezo>();
    GameObject desc = DamageChild(popupObject, "Desc");
    popup.descLabel = desc.AddComponent<UILabel>();
    desc.AddComponent<UILabelValbezo>();
    // Only the yes button's message is handed to the popup; the no button is kept by nothing but
    // its message.
    UIButton yes = DamageButton(popupObject, "YesButton", popupObject, "OnClickYes");
    popup.yesButton = yes.GetComponent<UIButtonMessage>();
    DamageButton(popupObject, "NoButton", popupObject, "OnClickNo");
    return popup;
  }

  /// <summary>
  /// Prints each hit on the hut and on the enemies (damage and hit points left), the hut's fall and
  /// the victory flag.
  /// </summary>
  partial void HookDamageOutput()
  {
    // Shared by every handler below: the hut and each enemy seen are keyed to their last hit
    // points, and the hut is seeded before subscribing so its first change has a baseline.
    Dictionary<Hittable, int> lastHitPoints = new Dictionary<Hittable, int>();
    Hut hut = Hut;
    lastHitPoints[hut] = hut.hitPointProperties.hitPoint;
    hut.HitPointHasChanged += delegate (Hittable hittable)
    {
      DamageLogHitPoints(lastHitPoints, hittable, "hut");
    };
    // Called when the hut dies, after the hit that brought it down has been logged through
    // HitPointHasChanged, if that event fires first.
    hut.onHittableDiedEvent += delegate (Hittable hittable)
    {
      Log("hut destroyed");
    };

    // Enemies come out of the pools: each is followed from its landing on. The handler leaves the
    // static event once its scene is gone.
    CharacterControllerSpawn.SpawnUnit onSpawn = null;
    // The handler needs its own reference to take itself off, so it is declared null first and
    // then assigned; !hut is Unity's check for a destroyed object.
    onSpawn = delegate (Character character)
    {
      if (!hut)
      {
        CharacterControllerSpawn.UnitHasSpawn -= onSpawn;
        return;
      }
      // A pooled enemy spawns again with the same Character, so the hit point handler is added
      // only on its first spawn; the line below still resets the baseline on every spawn, so a
      // refill of its life is not logged as a heal.
      if (!lastHitPoints.ContainsKey(character))
      {
        character.HitPointHasChanged += delegate (Hittable hittable)
        {
          Character hitCharacter = (Character)hittable;
          DamageLogHitPoints(lastHitPoints, hittable, EnemyName(hitCharacter) + " (" + hitCharacter.LastHitInfo.PowerType + ")");
        };
      }
      lastHitPoints[character] = character.hitPointProperties.hitPoint;
    };
    CharacterControllerSpawn.UnitHasSpawn += onSpawn;

    // The flag's own handler has run by then (it subscribed first).
    WaveManager.MissionHasFinished onFinished = null;
    // The same self-removal as for the spawn handler; the flag whose object is active after the
    // flag's own handler has run is the one logged.
    onFinished = delegate (bool victory, WaveManager.EDifficulty difficulty)
    {
      if (!hut)
      {
        WaveManager.MissionHasFinishedEvent -= onFinished;
        return;
      }
      foreach (GameObject flag in new GameObject[] { NormalFlagObject, RussianFlagObject })
      {
        if (flag.activeSelf)
        {
          Log("victory flag raised: " + flag.name);
        }
      }
    };
    WaveManager.MissionHasFinishedEvent += onFinished;
  }

  private void DamageLogHitPoints(Dictionary<Hittable, int> lastHitPoints, Hittable hittable, string who)
  {
    // For example the hut going from 100 to 85 logs "hut hit: 15 damage, 85/100 hp left"; an
    // unchanged value falls to the else branch and logs a heal of +0.
    int before = lastHitPoints[hittable];
    int now = hittable.hitPointProperties.hitPoint;
    lastHitPoints[hittable] = now;
    string left = now + "/" + hittable.hitPointProperties.maxHitPoint + " hp left";
    if (now < before)
    {
      Log(who + " hit: " + (before - now) + " damage, " + left);
    }
    else
    {
      Log(who + " healed: +" + (now - before) + ", " + left);
    }
  }
}
