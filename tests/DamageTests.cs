/*
 * xUnit tests of hit points in the in-game scene: damage and what changes it, death, heals,
 * resurrection and the feedback tied to them. Each test gets a scene built in the constructor in a
 * new data folder, with the scene's log lines gathered in _output. Host.Reset in Dispose clears
 * that state after the test. The two helpers give damage of a fixed amount and a basic fighter
 * enemy with a chosen armor reset to 100 hit points, so every expected number is exact. Time moves
 * only through Host.Frame and Host.Run, and private fields are read and written through Host.Get
 * and Host.Set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Hits, deaths, heals and resurrections of the hut, the bunker and the enemies, in the in-game scene.
/// </summary>
public class DamageTests : IDisposable
{
  private InGameSceneBuilder _scene;
  private List<string> _output = new List<string>();

  /// <summary>
  /// xUnit makes a new instance for each test, so every test starts from its own freshly built
  /// scene.
  /// </summary>
  public DamageTests()
  {
    TestSupport.UseNewDataFolder();
    _scene = new InGameSceneBuilder();
    // Output must be set before Build so that lines logged while building and playing land in
    // _output, which the tests search.
    _scene.Output = _output.Add;
    _scene.Build();
  }

  /// <summary>
  /// xUnit calls Dispose after each test, so Host.Reset runs between tests and no state carries
  /// over to the next one.
  /// </summary>
  public void Dispose()
  {
    Host.Reset();
  }

  /// <summary>
  /// DamageMin and DamageMax are set equal so the rolled damage is always that amount; the effect
  /// type picks how armor and the other modifiers treat it.
  /// </summary>
  private static DamageProperties Damage(int amount, PowerCard.EEffectType effect)
  {
    DamageProperties damage = new DamageProperties();
    damage.DamageMin = amount;
    damage.DamageMax = amount;
    damage.PowerType = effect;
    return damage;
  }

  /// <summary>
  /// A fresh copy of the basic fighter prefab, with its armor and a 100 hp maximum overridden, so
  /// the results depend only on the armor and the damage each test gives.
  /// </summary>
  private Character Enemy(HittableArmorType armor)
  {
    Character.ECharacterType type = Character.ECharacterType.E_BASIC_FIGHTER;
    GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(_scene.CharacterPrefabs[type]);
    Character character = enemy.GetComponent<Character>();
    Host.Set(character.hitPointProperties, "_armorType", armor);
    Host.Set(character.hitPointProperties, "_maxHp", 100);
    // This runs after _maxHp is set so the current hit points start from the new maximum of 100.
    character.hitPointProperties.ResetHitPoint();
    return character;
  }

  [Fact]
  public void AnEnemyShotHitsTheHutWhichBlinksAndShowsItsLifeAfterTheImpactDelay()
  {
    Hut hut = _scene.Hut;
    Character shooter = Enemy(HittableArmorType.E_FIGHTER);
    // With damage rolled from 4 to 6, the hut keeps 94 to 96 of its 100 hp, which is the range
    // asserted below.
    shooter.ShootProperties.DamageProperties.DamageMin = 4;
    shooter.ShootProperties.DamageProperties.DamageMax = 6;
    Host.Frame();

    hut.Hit(shooter.ShootProperties.DamageProperties);
    Host.Frame();

    int left = hut.hitPointProperties.hitPoint;
    Assert.InRange(left, 94, 96);
    // The shooter's Damage property is expected to hold the amount last rolled, equal to what the
    // hut lost.
    Assert.Equal(100 - left, shooter.ShootProperties.DamageProperties.Damage);
    Assert.Contains(_output, line => line.Contains("hut hit: " + (100 - left) + " damage, " + left + "/100 hp left"));
    Transform hpBar = hut.GetComponent<GeometryLifeController>()._hpBarTransform;
    // The life bar's x scale is the fraction of hp left: 95 hp gives 0.95, compared to 3 decimals.
    Assert.Equal(left / 100f, hpBar.localScale.x, 3);

    // The feedback comes 0.2 s after the last hit: the hut turns red with a word over it, then white again.
    MeshRenderer renderer = hut.GetComponent<MeshRenderer>();
    // The first read of material gives the renderer its own copy, and later reads return that same
    // copy, so each assert below sees the same material.
    Assert.NotEqual(Color.red, renderer.material.color);
    // Running 0.25 s passes the 0.2 s delay after the hit, so the red color and the visible word
    // are due by now.
    Host.Run(0.25f);
    Assert.Equal(Color.red, renderer.material.color);
    Assert.Contains((List<GameObject>)Host.Get(hut, "_onomatopoeiaList"), delegate (GameObject word) { return word.activeSelf; });
    // After a further 0.2 s the feedback is expected to be over and the color back to white.
    Host.Run(0.2f);
    Assert.Equal(Color.white, renderer.material.color);

    // Leaving the game flow puts the life bar back to full, also a life bar with no damage bar.
    CavemenSingleton.InGameFlow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.DISABLED);
    Assert.Equal(1f, hpBar.localScale.x, 3);
    GeometryLifeController life = hut.GetComponent<GeometryLifeController>();
    life._degatsBarRenderer = null;
    life._degatsBarTransform = null;
    // The bar is zeroed first so the next assert can only pass if ResetLifeBar itself restores the
    // full scale.
    hpBar.localScale = Vector3.zero;
    life.ResetLifeBar();
    Assert.Equal(1f, hpBar.localScale.x, 3);
  }

  [Fact]
  public void EnemiesOfAHigherDifficultyLevelComeStronger()
  {
    Character enemy = Enemy(HittableArmorType.E_FIGHTER);
    Host.Set(CavemenSingleton.DifficultyManager, "_startDifficulty", 2);
    Host.Set(enemy, "_baseHp", 20);
    Host.Set(enemy, "_baseDamage", 5);
    Host.Set(enemy, "_basePoints", 10);
    Host.Set(_scene.EnemiesSettings, "_damagePercentPerDifficulty", 20f);

    // With start difficulty 2 and 20% damage per level, the expected 7 damage matches 5 × (1 + 2 ×
    // 0.2); the hp and points are expected to go from 20 to 24 and from 10 to 12.
    enemy.OverrideStatFromDifficulty();

    Assert.Equal(24, enemy.hitPointProperties.maxHitPoint);
    Assert.Equal(24, enemy.hitPointProperties.hitPoint);
    Assert.Equal(7, enemy.ShootProperties.DamageProperties.DamageMax);
    Assert.Equal(12, enemy.scoreProperties.numberOfPoint);
  }

  [Fact]
  public void APassiveFoodRegenerationHealsTheHutAndShowsItsFeedbackWhileItLasts()
  {
    Hut hut = _scene.Hut;
    // 50 fire damage leaves the hut at 50 of 100, so room remains for healing.
    hut.Hit(Damage(50, PowerCard.EEffectType.FIRE));
    GameObject regenObject = new GameObject("FoodRegen");
    // The object is made inactive before the controller is added, so the regeneration is switched
    // on by the later SetActive(true), and the 4.5 s run counts from there.
    regenObject.SetActive(false);
    PassiveFoodRegenController regen = regenObject.AddComponent<PassiveFoodRegenController>();
    SimpleFx feedback = (SimpleFx)Host.Get(hut, "_foodRegenFeedback");

    regenObject.SetActive(true);
    Host.Run(4.5f);

    // From 50 hp, 4.5 s of regeneration is expected to give exactly 2 hp back.
    Assert.Equal(52, hut.hitPointProperties.hitPoint);
    Assert.True(feedback.Playing);
    GameObject icon = (GameObject)Host.Get(CavemenSingleton.HUDInGameCardEffectManager, "_foodRegenIcon");
    Assert.True(icon.activeSelf);

    // Deactivating the regeneration must stop both its feedback and the HUD icon at once, with no
    // frame in between.
    regenObject.SetActive(false);
    Assert.False(feedback.Playing);
    Assert.False(icon.activeSelf);

    // Two regenerations starting before the card effect HUD is ready: the feedback ends with the
    // second, and plays again with the next one.
    GameObject secondObject = new GameObject("FoodRegen2");
    secondObject.AddComponent<PassiveFoodRegenController>();
    // With the card effect HUD disabled, starting both regenerations and running one frame must
    // not start the feedback yet.
    CavemenSingleton.HUDInGameCardEffectManager.enabled = false;
    regenObject.SetActive(true);
    secondObject.SetActive(true);
    Host.Frame();
    Assert.False(feedback.Playing);
    CavemenSingleton.HUDInGameCardEffectManager.enabled = true;
    Host.Frame();
    Assert.True(feedback.Playing);
    // Turning off the first of two active regenerations keeps the feedback, which stops only when
    // the second one ends.
    regenObject.SetActive(false);
    Assert.True(feedback.Playing);
    secondObject.SetActive(false);
    Assert.False(feedback.Playing);
    regenObject.SetActive(true);
    Host.Frame();
    Assert.True(feedback.Playing);
  }

  [Fact]
  public void ACriticalHitDoesTwiceTheDamageOfANormalOne()
  {
    Character enemy = Enemy(HittableArmorType.E_BOMBER);

    // Against bomber armor, 10 ice costs 10 (90 left), 10 fire costs 20, twice the normal (70
    // left), and 10 piercing costs 5 (65 left).
    enemy.Hit(Damage(10, PowerCard.EEffectType.ICE));
    Assert.Equal(90, enemy.hitPointProperties.hitPoint);
    enemy.Hit(Damage(10, PowerCard.EEffectType.FIRE));
    Assert.Equal(70, enemy.hitPointProperties.hitPoint);
    enemy.Hit(Damage(10, PowerCard.EEffectType.PIERCING));
    Assert.Equal(65, enemy.hitPointProperties.hitPoint);
  }

  [Fact]
  public void TheForestMalusLightensOnlyTheFirstHit()
  {
    Character enemy = Enemy(HittableArmorType.E_FIGHTER);
    enemy.InForest = true;

    // In the forest the first 20 fire costs only 15 (85 left); the second costs the full 20 (65
    // left).
    enemy.Hit(Damage(20, PowerCard.EEffectType.FIRE));
    Assert.Equal(85, enemy.hitPointProperties.hitPoint);
    enemy.Hit(Damage(20, PowerCard.EEffectType.FIRE));
    Assert.Equal(65, enemy.hitPointProperties.hitPoint);
  }

  [Fact]
  public void AnAreaPowerFallsOnTheCoverWhileAnAimedOneGoesThrough()
  {
    Character enemy = Enemy(HittableArmorType.E_FIGHTER);
    // A cover ratio of 0.5 halves area damage: 20 area fire costs 10 (90 left), then 20 aimed fire
    // costs the full 20 (70 left).
    Host.Set(enemy, "_zonePowerCoverRatio", 0.5f);

    DamageProperties area = Damage(20, PowerCard.EEffectType.FIRE);
    area.PowerZoneType = PowerController.EPowerType.E_AREA;
    enemy.Hit(area);
    Assert.Equal(90, enemy.hitPointProperties.hitPoint);
    enemy.Hit(Damage(20, PowerCard.EEffectType.FIRE));
    Assert.Equal(70, enemy.hitPointProperties.hitPoint);
  }

  [Fact]
  public void TheHutDiesOnceAndItsDeathEndsTheMission()
  {
    int deaths = 0;
    _scene.Hut.onHittableDiedEvent += delegate (Hittable hittable) { deaths++; };
    bool? victory = null;
    WaveManager.MissionHasFinished onFinished = delegate (bool isVictory, WaveManager.EDifficulty difficulty) { victory = isVictory; };
    // MissionHasFinishedEvent is static, so the handler is removed in finally to keep it from
    // firing in later tests, even when a step throws.
    WaveManager.MissionHasFinishedEvent += onFinished;
    try
    {
      Host.Run(0.1f);
      _scene.Hut.Hit(Damage(150, PowerCard.EEffectType.FIRE));
      // The hut is already dead after 150 damage on 100 hp; this second hit must not raise another
      // death.
      _scene.Hut.Hit(Damage(10, PowerCard.EEffectType.FIRE));
      // The half second lets the death play through to the end of the mission that the asserts
      // check.
      Host.Run(0.5f);
    }
    finally
    {
      WaveManager.MissionHasFinishedEvent -= onFinished;
    }

    Assert.Equal(1, deaths);
    Assert.False(_scene.Hut.IsAlive);
    Assert.Equal(false, victory);
    Assert.Contains(_output, line => line.EndsWith("hut destroyed"));
  }

  [Fact]
  public void AHealStopsAtTheMaximumAndDoesNotBringBackTheDead()
  {
    Hut hut = _scene.Hut;
    hut.Hit(Damage(30, PowerCard.EEffectType.FIRE));
    // 30 off leaves 70; healing 50 would give 120, but it stops at the maximum of 100.
    hut.Heal(50);
    Assert.Equal(100, hut.hitPointProperties.hitPoint);

    // 100 damage on 100 hp kills the hut, and the heal after it must leave it dead.
    hut.Hit(Damage(100, PowerCard.EEffectType.FIRE));
    hut.Heal(50);
    Assert.False(hut.IsAlive);
  }

  [Fact]
  public void AResurrectionGivesBackThatShareOfTheHitPoints()
  {
    Bunker bunker = _scene.Bunker;
    bunker.Hit(Damage(100, PowerCard.EEffectType.FIRE));
    GameObject critical = (GameObject)Host.Get(bunker, "criticalBunker");
    Assert.True(critical.activeSelf);

    // The bunker is expected back at 0.6 of its maximum: 60 hp out of 100.
    bunker.ResurectWithRatio(0.6f);

    Assert.True(bunker.IsAlive);
    Assert.Equal(60, bunker.hitPointProperties.hitPoint);
    Assert.True(((GameObject)Host.Get(bunker, "healthyBunker")).activeSelf);
    Assert.False(critical.activeSelf);
  }

  [Fact]
  public void TheBunkerModelFollowsItsThresholdsAndAHealthCrateHealsIt()
  {
    Bunker bunker = _scene.Bunker;
    GameObject healthy = (GameObject)Host.Get(bunker, "healthyBunker");
    GameObject damaged = (GameObject)Host.Get(bunker, "damagedBunker");
    GameObject critical = (GameObject)Host.Get(bunker, "criticalBunker");
    // A maximum that is not 100, so the percentages have a fraction (199 of 400 off leaves 50.25%).
    Host.Set(bunker.hitPointProperties, "_maxHp", 400);
    bunker.hitPointProperties.ResetHitPoint();

    bunker.Hit(Damage(199, PowerCard.EEffectType.FIRE));
    Assert.True(healthy.activeSelf);
    // 200 off of 400 leaves exactly 50%, which must switch the model to damaged, while 50.25%
    // still showed it healthy.
    bunker.Hit(Damage(1, PowerCard.EEffectType.FIRE));
    Assert.True(damaged.activeSelf);
    Assert.False(healthy.activeSelf);
    // 320 off of 400 leaves 80 hp, 20%, which must show the critical model.
    bunker.Hit(Damage(120, PowerCard.EEffectType.FIRE));
    Assert.True(critical.activeSelf);
    Assert.False(damaged.activeSelf);

    // A crate built at run time with a heal amount of 160, so opening it must heal the bunker by
    // that much.
    CratePattern pattern = ScriptableObject.CreateInstance<CratePattern>();
    pattern.amount = 160;
    GameObject crateObject = new GameObject("Crate");
    Crate crate = crateObject.AddComponent<Crate>();
    Host.Set(crate, "_pattern", pattern);
    crate.Open();

    // 80 + 160 gives 240 of 400, 60%, which is back above the healthy threshold.
    Assert.Equal(240, bunker.hitPointProperties.hitPoint);
    Assert.True(healthy.activeSelf);
    Assert.False(critical.activeSelf);
  }
}
