/*
 * Plays the in-game mission flow and checks the wave manager and the flow state. The scene's
 * Output lines go to _output. The three static WaveManager end events go to _events as "finished",
 * "early" or "really" plus the victory flag, so a test checks both which end events fired and
 * their order. The handlers are attached in the constructor and detached in Dispose before
 * teardown, since static events would otherwise keep calling a disposed instance. Tests shorten
 * builder settings or edit the mission description, then advance host time until a condition
 * holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and the mission flow: readiness and the first wave, the victories, the defeat with its
/// rescue countdown, continue, surrender and a wave waiting for a spawn point.
/// </summary>
public class MissionFlowTests : IDisposable
{
  /// <summary>
  /// Created up front so each test can set builder options before calling Build.
  /// </summary>
  private InGameSceneBuilder _scene = new InGameSceneBuilder();
  private List<string> _output = new List<string>();
  private List<string> _events = new List<string>();

  public MissionFlowTests()
  {
    _scene.Output = _output.Add;
    WaveManager.MissionHasFinishedEvent += MissionHasFinished;
    WaveManager.MissionHasReallyFinishedEarlyEvent += ReallyFinishedEarly;
    WaveManager.MissionHasReallyFinishedEvent += ReallyFinished;
  }

  public void Dispose()
  {
    WaveManager.MissionHasFinishedEvent -= MissionHasFinished;
    WaveManager.MissionHasReallyFinishedEarlyEvent -= ReallyFinishedEarly;
    WaveManager.MissionHasReallyFinishedEvent -= ReallyFinished;
    _scene.Teardown();
  }

  private void MissionHasFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    _events.Add("finished " + victory);
  }

  private void ReallyFinishedEarly(bool victory, WaveManager.EDifficulty difficulty)
  {
    _events.Add("early " + victory);
  }

  private void ReallyFinished(bool victory, WaveManager.EDifficulty difficulty)
  {
    _events.Add("really " + victory);
  }

  private void BuildAndWaitForTheFirstWave()
  {
    _scene.Build();
    // Waits up to 12 s for the first wave, failing the test otherwise.
    Assert.True(Host.RunUntil(delegate() { return _scene.Waves.FirstWaveHasBeenLaunched; }, 12f));
  }

  private void KillTheHut()
  {
    DamageProperties damage = new DamageProperties();
    // Equal min and max make the damage a fixed 100000 whatever is rolled.
    damage.DamageMin = 100000;
    damage.DamageMax = 100000;
    CavemenSingleton.Hut.Hit(damage);
  }

  [Fact]
  public void TheSceneBecomesReadyAndTheFirstWaveSpawnsItsEnemies()
  {
    _scene.Build();
    Host.Run(8f);

    // After 8 s the scene is ready, at least one wave has launched, and enemies are on the field
    // and in the log.
    Assert.True(_scene.SceneReady);
    Assert.True(_scene.Waves.SceneIsReady);
    Assert.True(_scene.WavesLaunched >= 1);
    Assert.True(_scene.EnemiesSpawned >= 1);
    Assert.NotEmpty(_scene.Waves.ActiveEnnemies);
    Assert.Contains(_output, line => line.Contains("scene ready: mission E_MISSION_EASY"));
    Assert.Contains(_output, line => line.Contains("wave launched: id 0"));
  }

  [Fact]
  public void TheEasyMissionIsWonWhenItsTimeIsPlayedAndTheFlowLeavesTheGame()
  {
    _scene.EasyMissionSeconds = 5;
    _scene.Build();

    Assert.True(Host.RunUntil(delegate() { return _scene.MissionFinished; }, 20f));

    // A victory after 5 s of mission time sends the flow to MENU without continue mode.
    Assert.True(_scene.Victory);
    Assert.True(CavemenSingleton.ScoreManagerInstance.MissionTime >= 5f);
    Assert.Equal(CavemenInGameFlow.E_INGAME_STATE.MENU, _scene.Flow.State);
    Assert.False(_scene.Flow.InContinueMode);
    // A victory gives only the first end event during this run.
    Assert.Equal(new List<string>() { "finished True" }, _events);
  }

  [Fact]
  public void AnEndStartWaveMissionIsWonOnceItsStartWavesAreOverAndLaunchesNoLoopWave()
  {
    _scene.AutomaticDefence = false;
    _scene.Build();
    // Kamikazes reach the hut and blow up, so the field empties without any defence.
    WaveManager.MissionDescription easy = _scene.Waves.missions[(int)WaveManager.EMission.E_MISSION_EASY];
    // Switches the easy mission to end with its start waves and drops the first start category.
    easy.victoryCondition = WaveManager.EVictoryCondition.E_VICTORY_CONDITION_END_START_WAVE;
    easy.startWavePatternCategories.RemoveAt(0);
    // Raising the private max HP and resetting hit points lets the hut survive the kamikaze
    // blasts, so the mission ends in victory rather than defeat.
    Host.Set(_scene.Hut.hitPointProperties, "_maxHp", 100000);
    _scene.Hut.hitPointProperties.ResetHitPoint();

    Assert.True(Host.RunUntil(delegate() { return _scene.MissionFinished; }, 120f));

    Assert.True(_scene.Victory);
    // Two waves with an empty field make the victory, and 5 s later the count is still 2, so no
    // loop wave followed.
    Assert.Equal(2, _scene.WavesLaunched);
    Assert.Empty(_scene.Waves.ActiveEnnemies);
    Host.Run(5f);
    Assert.Equal(2, _scene.WavesLaunched);
  }

  [Fact]
  public void ADefeatRunsTheRescueCountdownThenTheFinalEvents()
  {
    _scene.RescueCountdown = 3f;
    BuildAndWaitForTheFirstWave();

    // One frame after the hut dies the mission is finished, waits for rescue and puts the flow in
    // continue mode with one end event.
    KillTheHut();
    Host.Frame();

    Assert.True(_scene.Waves.MissionIsFinished);
    Assert.True(_scene.Waves.WaitingForRescueTeam);
    Assert.True(_scene.Flow.InContinueMode);
    Assert.False(_scene.Flow.InGame);
    Assert.Equal(new List<string>() { "finished False" }, _events);

    // At 2 s of the 3 s countdown only the first event has fired. Within the next 2 s, early then
    // really follow.
    Host.Run(2f);
    Assert.Single(_events);
    Assert.True(Host.RunUntil(delegate() { return _events.Count == 3; }, 2f));
    Assert.Equal(new List<string>() { "finished False", "early False", "really False" }, _events);
  }

  [Fact]
  public void ContinueAfterADefeatClearsTheFieldBringsTheHutBackAndTheWavesGoOn()
  {
    BuildAndWaitForTheFirstWave();
    Assert.True(Host.RunUntil(delegate() { return _scene.Waves.ActiveEnnemies.Count > 0; }, 10f));
    // Card count before the continue, to check that the continue adds two cards.
    int cards = CavemenSingleton.DeckManager.PowerCards.Count;

    KillTheHut();
    Host.Frame();
    Assert.False(CavemenSingleton.Hut.IsAlive);
    bool freezeEnded = false;
    WaveManager.ContinueHasBeenUsed freezeEnd = delegate() { freezeEnded = true; };
    WaveManager.ContinueHasBeenUsedAndFreezeDelayHavePassedEvent += freezeEnd;
    // Continue adds two cards, raises the continues needed from 1 to 2 and puts the flow back in
    // game.
    _scene.Waves.Continue();

    Assert.Equal(cards + 2, CavemenSingleton.DeckManager.PowerCards.Count);
    Assert.Equal(2, _scene.Waves.NbContinueshasNeeded);
    Assert.True(_scene.Flow.InGame);
    Assert.True(Host.RunUntil(delegate() { return CavemenSingleton.Hut.IsAlive; }, 20f));
    // The freeze after the continue has ended by then.
    WaveManager.ContinueHasBeenUsedAndFreezeDelayHavePassedEvent -= freezeEnd;
    Assert.True(freezeEnded);
    // The hut comes back once the camera has slid to look at it.
    Ray ray = _scene.Camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
    // Intersects the ray through the screen centre with the ground plane y = 0: for an origin at y
    // 10 and a direction y of -0.5, t = -10 / -0.5 = 20. That point must lie within 0.01 of the
    // hut.
    Assert.True((ray.GetPoint(-ray.origin.y / ray.direction.y) - CavemenSingleton.Hut.transform.position).magnitude < 0.01f);
    Assert.False(_scene.Waves.MissionIsFinished);
    // The hut returns with full hit points.
    Assert.Equal(CavemenSingleton.Hut.hitPointProperties.maxHitPoint, CavemenSingleton.Hut.hitPointProperties.hitPoint);

    int waves = _scene.WavesLaunched;
    // Waves launch again after the continue, and the rescue countdown's early and really events
    // never fire.
    Assert.True(Host.RunUntil(delegate() { return _scene.WavesLaunched > waves; }, 60f));
    Assert.Equal(new List<string>() { "finished False" }, _events);
  }

  [Fact]
  public void ContinueIsRefusedForAnUnfinishedOrWonMission()
  {
    _scene.EasyMissionSeconds = 3;
    BuildAndWaitForTheFirstWave();

    // Continue before the end changes neither the continue count nor the flow.
    _scene.Waves.Continue();
    Assert.Equal(1, _scene.Waves.NbContinueshasNeeded);
    Assert.True(_scene.Flow.InGame);

    Assert.True(Host.RunUntil(delegate() { return _scene.MissionFinished; }, 10f));
    // Continue after a victory is refused too: the count stays at 1 and the flow stays in MENU.
    _scene.Waves.Continue();
    Assert.Equal(1, _scene.Waves.NbContinueshasNeeded);
    Assert.Equal(CavemenInGameFlow.E_INGAME_STATE.MENU, _scene.Flow.State);
  }

  [Fact]
  public void ASurrenderDuringTheCountdownEndsTheMissionOnceAndAtOnce()
  {
    _scene.RescueCountdown = 2f;
    BuildAndWaitForTheFirstWave();
    KillTheHut();
    Host.Frame();

    // Surrender sends early and really at once, within the same call.
    _scene.Waves.SurrenderMission();

    Assert.Equal(new List<string>() { "finished False", "early False", "really False" }, _events);
    Assert.False(_scene.Flow.InContinueMode);
    Assert.Equal(CavemenInGameFlow.E_INGAME_STATE.MENU, _scene.Flow.State);
    // Running past the 2 s countdown adds no event, so the countdown does not end the mission a
    // second time.
    Host.Run(4f);
    Assert.Equal(3, _events.Count);
  }

  [Fact]
  public void AWaveLaunchedWhileEveryLightSpawnPointIsBusyWaitsAndIsServedWhenOneFrees()
  {
    _scene.Mission = WaveManager.EMission.E_MISSION_TUTO;
    _scene.Build();
    // The tutorial's waves wait for manual launches and each spawns for 6 s; two patterns give four
    // light waves for the two light spawn points.
    WaveManager.MissionDescription tuto = _scene.Waves.missions[(int)WaveManager.EMission.E_MISSION_TUTO];
    // Duplicating the start category gives two patterns.
    tuto.startWavePatternCategories.Add(tuto.startWavePatternCategories[0]);
    ((GameplayTimer)Host.Get(_scene.Tuto, "_nextWaveTimer")).TimerDuration = 1000f;
    Assert.True(Host.RunUntil(delegate() { return _scene.SceneReady; }, 12f));
    // Two launches occupy both light spawn points; the third, 1 s later, finds none free.
    _scene.Waves.LaunchWave();
    _scene.Waves.LaunchWave();
    Host.Run(1f);
    _scene.Waves.LaunchWave();

    // Private queue of waves waiting for a spawn point.
    LinkedList<Wave> waiting = (LinkedList<Wave>)Host.Get(_scene.Waves, "_waitingWaveList");
    Assert.Single(waiting);
    Wave third = waiting.First.Value;
    Assert.Equal(2, _scene.SpawnPoints.FindAll(delegate(SpawnPoint sp) { return sp.SpawnPointState == SpawnPoint.ESpawnPointState.BUSY; }).Count);

    // Within 10 s a spawn point frees up and is given the waiting wave.
    Assert.True(Host.RunUntil(delegate() { return waiting.Count == 0; }, 10f));
    Assert.Contains(_scene.SpawnPoints, delegate(SpawnPoint sp) { return sp.CurrentWave == third; });
  }

  [Fact]
  public void AWarGoodyCrateIsCountedForTheLevelOnceAndEndsWarGoodiesForTheMission()
  {
    // The constructor does not switch data folders, so this test uses its own before seeding the
    // count.
    TestSupport.UseNewDataFolder();
    string key = "NumberOfEarnedWarGoodyIn" + InGameSceneBuilder.LevelName;
    // Seeded one below the per-level maximum, so one goodies crate reaches it.
    Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.General, key, StaticGameData.maxNumberOfWarGoodyPerLevel - 1);
    _scene.Build();
    Host.Frame();
    Assert.True(_scene.Waves.CanGiveAWarGoody);

    CratePattern health = ScriptableObject.CreateInstance<CratePattern>();
    Crate healthCrate = new GameObject("HealthCrate").AddComponent<Crate>();
    Host.Set(healthCrate, "_pattern", health);
    // A crate with another reward type leaves war goodies available.
    healthCrate.Open();
    Assert.True(_scene.Waves.CanGiveAWarGoody);

    CratePattern goodies = ScriptableObject.CreateInstance<CratePattern>();
    goodies.rewardType = CratePattern.ERewardType.REWARD_TYPE_WAR_GOODIES;
    Crate goodiesCrate = new GameObject("GoodiesCrate").AddComponent<Crate>();
    Host.Set(goodiesCrate, "_pattern", goodies);
    // Opened twice, the crate still counts once: the stored count stops at the maximum and is
    // logged as x1.
    goodiesCrate.Open();
    goodiesCrate.Open();

    int stored;
    Assert.True(Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.General, key, out stored));
    Assert.Equal(StaticGameData.maxNumberOfWarGoodyPerLevel, stored);
    Assert.False(_scene.Waves.CanGiveAWarGoody);
    Assert.Contains(_output, line => line.Contains("crate reward: REWARD_TYPE_WAR_GOODIES x1"));
  }

  [Theory]
  [InlineData(null, "pattern Fighters")]
  [InlineData("sponsored", "pattern Bonus")]
  public void BonusPatternsArePlayedOnlyBySponsoredOrPremiumBuilds(string applicationType, string firstPattern)
  {
    // The shipped variables are kept so finally can put them back for later tests.
    Dictionary<string, string> shipped = (Dictionary<string, string>)Host.Get(BuildConfigVariables.Instance, "_variables");
    Assert.Equal("free", BuildConfigVariables.Instance["valbezo.application.type"]);
    if (applicationType != null)
    {
      // A copy is swapped in, leaving the shipped dictionary unchanged.
      Dictionary<string, string> variables = new Dictionary<string, string>(shipped);
      variables["valbezo.application.type"] = applicationType;
      Host.Set(BuildConfigVariables.Instance, "_variables", variables);
    }
    try
    {
      _scene.Build();
      // The start list holds only the bonus category; without it the loop list comes at once.
      WaveManager.MissionDescription easy = _scene.Waves.missions[(int)WaveManager.EMission.E_MISSION_EASY];
      WaveManager.WavePatternCategory bonus = easy.loopWavePatternCategories.Find(delegate(WaveManager.WavePatternCategory c) { return c.bonusPattern; });
      easy.startWavePatternCategories.Clear();
      easy.startWavePatternCategories.Add(bonus);

      Assert.True(Host.RunUntil(delegate() { return _scene.WavesLaunched > 0; }, 12f));
      // The free build skips the bonus start category and plays the Fighters loop pattern first,
      // while a sponsored build plays Bonus.
      Assert.Contains(_output, line => line.Contains("wave launched: id 0, " + firstPattern));
    }
    finally
    {
      // Restored even on failure, so later tests see the free application type asserted above.
      Host.Set(BuildConfigVariables.Instance, "_variables", shipped);
    }
  }
}
