/*
 * Checks the in-game side missions by posting event data straight to the EventManagerCaveman hub
 * and reading each mission's counters and Succeeded flag. Build makes the scene with or without
 * the automatic defence, records each success in _succeeded through MissionHasSucceededEvent, and
 * waits up to 5 s for readiness. Mission<T> finds a current mission by name. Kill and Coins wrap
 * the two event kinds most tests post. Each test gets a new data folder, and Dispose tears the
 * scene down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Valbezo.Game;
using Xunit;

/// <summary>
/// The side missions of the in-game scene (the builder's: Beat10, Kamikazes3 within 30 s, Cards2,
/// Coins30 within 60 s, Hut20) fed by the game's event hub, and their successes counted in the
/// settings.
/// </summary>
public class MissionEventTests : IDisposable
{
  private InGameSceneBuilder _scene;
  /// <summary>
  /// Names of succeeded missions in the order the event reported them.
  /// </summary>
  private List<string> _succeeded = new List<string>();

  public MissionEventTests()
  {
    TestSupport.UseNewDataFolder();
  }

  public void Dispose()
  {
    // Every test calls Build, so _scene is set by the time this runs.
    _scene.Teardown();
  }

  /// <summary>
  /// The missions start with the scene (SceneIsReadyEvent), before any enemy is out.
  /// </summary>
  private void Build(bool automaticDefence)
  {
    _scene = new InGameSceneBuilder();
    _scene.Output = null;
    _scene.AutomaticDefence = automaticDefence;
    _scene.Build();
    // Subscribed before waiting for readiness, so no success after the missions start is missed.
    _scene.SideMissions.MissionHasSucceededEvent += delegate(IMission mission) { _succeeded.Add(mission.Name); };
    // RunUntil returns false after 5 s without readiness, which fails the test.
    Assert.True(Host.RunUntil(delegate() { return _scene.SceneReady; }, 5f));
  }

  private T Mission<T>(string name) where T : Mission
  {
    // An unknown name gives null, which casts to a null T and fails at the first member access.
    return (T)_scene.SideMissions.CurrentMissions.Find(delegate(IMission mission) { return mission.Name == name; });
  }

  private static void Kill(Character.ECharacterType type)
  {
    PowerKillEventData kill = new PowerKillEventData();
    kill.CharacType = type;
    EventManagerCaveman.Instance.ReceiveEventData(kill);
  }

  private static void Coins(int amount)
  {
    CollectCoinEventData coins = new CollectCoinEventData();
    coins.StoneCoins = amount;
    EventManagerCaveman.Instance.ReceiveEventData(coins);
  }

  [Fact]
  public void ABeatMissionWithACharacterMaskCountsOnlyItsTypesAndItsSuccessIsStored()
  {
    Build(true);
    BeatMission kamikazes = Mission<BeatMission>("Kamikazes3");
    // Four kills: the fighter and three kamikaze kinds. Only two fall within Kamikazes3's mask, so
    // its count is 2, while Beat10 counts all 4.
    Kill(Character.ECharacterType.E_BASIC_FIGHTER);
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE_SUPER);
    Kill(Character.ECharacterType.E_SPEEDY_KAMIKAZE);
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Assert.Equal(2, kamikazes.BeatCount);
    Assert.Equal(4, Mission<BeatMission>("Beat10").BeatCount);
    Assert.Empty(_succeeded);

    // The third matching kill reaches 3 and succeeds.
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Assert.Equal(new List<string>() { "Kamikazes3" }, _succeeded);
    Assert.True(kamikazes.Succeeded);
    int stored;
    // The success raises the MissionsSucceeded counter in SAVE_SETTINGS to 1.
    Assert.True(UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_SETTINGS, "MissionsSucceeded", out stored));
    Assert.Equal(1, stored);

    // Done: it no longer listens.
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    // A kill after success leaves the count at 3 and adds no second success.
    Assert.Equal(3, kamikazes.BeatCount);
    Assert.Single(_succeeded);
  }

  [Fact]
  public void ABeatMissionWindowDropsTheCountWhenItRunsOutAndOpensAgainOnTheNextKill()
  {
    // No defence: no kill but the test's own (the hut is first hit after 30 s).
    Build(false);
    BeatMission kamikazes = Mission<BeatMission>("Kamikazes3");
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    // The window opened with the first kill: at 29.9 s both kills still count, and past 30 s the
    // count drops to 0.
    Host.Run(29.9f);
    Assert.Equal(2, kamikazes.BeatCount);
    Host.Run(0.2f);
    Assert.Equal(0, kamikazes.BeatCount);

    // The next kill opens a new window, and three kills inside it succeed.
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Assert.False(kamikazes.Succeeded);
    Kill(Character.ECharacterType.E_BASIC_KAMIKAZE);
    Assert.True(kamikazes.Succeeded);
  }

  [Fact]
  public void ACollectCardsMissionSucceedsOnItsLastCardAndThenStopsListening()
  {
    Build(true);
    CollectCardsMission cards = Mission<CollectCardsMission>("Cards2");
    CollectCardEventData power = new CollectCardEventData();
    CollectCardEventData passive = new CollectCardEventData();
    passive.IsPassiveCard = true;
    // A power card and a passive card both count toward the two cards.
    EventManagerCaveman.Instance.ReceiveEventData(power);
    Assert.False(cards.Succeeded);
    EventManagerCaveman.Instance.ReceiveEventData(passive);
    Assert.True(cards.Succeeded);
    // Success deactivates the mission, so the third card leaves the count at 2.
    Assert.False(cards.Activated);
    EventManagerCaveman.Instance.ReceiveEventData(power);
    Assert.Equal(2, cards.CollectCount);
    Assert.Equal(new List<string>() { "Cards2" }, _succeeded);
  }

  [Fact]
  public void ACollectCoinsMissionMustReachItsAmountWithinItsWindow()
  {
    // The defence picks up no coins.
    Build(true);
    CollectCoinsMission coins = Mission<CollectCoinsMission>("Coins30");
    // 20 coins at about 0 s: still counted at 59.9 s, dropped after 60.1 s.
    Coins(20);
    Host.Run(59.9f);
    Assert.Equal(20, coins.CollectCount);
    Host.Run(0.2f);
    Assert.Equal(0, coins.CollectCount);

    // 20 + 10 = 30 within a fresh window succeeds.
    Coins(20);
    Assert.False(coins.Succeeded);
    Coins(10);
    Assert.True(coins.Succeeded);
    Assert.Contains("Coins30", _succeeded);

    // Started again, the mission opens a new window with its next coin.
    coins.Init();
    Coins(20);
    Host.Run(60.1f);
    Assert.Equal(0, coins.CollectCount);
  }

  [Fact]
  public void AHutMissionSucceedsAfterAWholeDurationWithoutDamageAndRestartsOnAHit()
  {
    // With the defence, no enemy reaches the hut in this time.
    Build(true);
    HutMission hut = Mission<HutMission>("Hut20");
    // Without the hit at 10 s the mission would have succeeded at 20 s. Success between 20 and
    // 20.1 s after the hit shows that the hit restarted the count.
    Host.Run(10f);
    // Only the fact of a hit matters here, so default damage properties are enough.
    DamageProperties hit = new DamageProperties();
    CavemenSingleton.Hut.Hit(hit);
    float hitTime = Time.time;

    Assert.True(Host.RunUntil(delegate() { return hut.Succeeded; }, 30f));
    Assert.InRange(Time.time - hitTime, 20f, 20.1f);
    Assert.Contains("Hut20", _succeeded);
  }

  [Fact]
  public void AnEventReachesOnlyTheMissionsOfItsKind()
  {
    Build(true);
    Coins(5);
    // A plain EventData reaches none of the three missions.
    EventManagerCaveman.Instance.ReceiveEventData(new EventData());
    Assert.Equal(5, Mission<CollectCoinsMission>("Coins30").CollectCount);
    Assert.Equal(0, Mission<CollectCardsMission>("Cards2").CollectCount);
    Assert.Equal(0, Mission<BeatMission>("Beat10").BeatCount);

    // A card event reaches only the card mission, leaving the 5 coins and 0 beats as they were.
    EventManagerCaveman.Instance.ReceiveEventData(new CollectCardEventData());
    Assert.Equal(5, Mission<CollectCoinsMission>("Coins30").CollectCount);
    Assert.Equal(1, Mission<CollectCardsMission>("Cards2").CollectCount);
    Assert.Equal(0, Mission<BeatMission>("Beat10").BeatCount);
  }
}
