/*
 * Tests here drive single enemies through a scene from InGameSceneBuilder, moving simulated time
 * forward with Host and counting turns through the OnNewTurn event. The constructor builds the
 * scene with automatic defence and output switched off, runs one frame and then disables the wave
 * manager. After that, each test's enemies come only from Send, which takes a character from the
 * wave pool, resets it, ties it to a destination zone and that zone's path, and hands it to the
 * spawn controller. RunNotingCells pairs each cell change with the turn count at that moment, and
 * Dispose calls Host.Reset after every test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Lives of the enemies in the in-game scene: landing, the turn-by-turn walk on the hex grid,
/// blocking, shooting, the kamikaze's dive, death and reuse from the pool. The waves are stopped
/// after the first frame; each test sends its own enemies down a path as a spawn point does.
/// </summary>
public class EnemyTests : IDisposable
{
  private InGameSceneBuilder _scene;
  /// <summary>
  /// Counts OnNewTurn events since the constructor subscribed; the tests only compare differences
  /// of it, never its absolute value.
  /// </summary>
  private int _turns;

  public EnemyTests()
  {
    _scene = new InGameSceneBuilder();
    _scene.AutomaticDefence = false;
    _scene.Output = null;
    _scene.Build();
    // Subscribed before the first frame, so any turn raised during that frame is counted too.
    _scene.Turns.OnNewTurn += delegate() { _turns++; };
    // The first frame starts everything (the pools are made), then no wave comes.
    Host.Frame();
    // Disabled only after the frame, so the pools that GetACharacter draws from already exist.
    _scene.Waves.enabled = false;
  }

  public void Dispose()
  {
    Host.Reset();
  }

  /// <summary>
  /// Follows a spawn point's steps. Reset runs first, so the zone, shoot spot and path set after it
  /// are the ones the character keeps. The state is set to walking before the spawn controller is
  /// queued.
  /// </summary>
  private Character Send(Character.ECharacterType type, int pathIndex)
  {
    GameObject go = _scene.Waves.GetACharacter(type);
    Character ch = go.GetComponent<Character>();
    ch.Reset();
    DestinationZone zone = _scene.Zones[pathIndex];
    ch.ShootProperties.shootZoneDestination = zone;
    // TakeAShootSpot returns a spot index reserved in the zone: the shooting test sees two free
    // positions right after Send, and the kamikaze test sees three once its enemy is gone.
    ch.ShootProperties.shootSpot = zone.TakeAShootSpot(ch);
    go.GetComponent<CharacterControllerWalking>().AssociatedPath = zone.Path;
    ch.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_WALKING;
    ch.controller.SetNextController<CharacterControllerSpawn>();
    return ch;
  }

  /// <summary>
  /// Runs until done, noting the turn at which the enemy takes each new cell.
  /// </summary>
  private List<int> RunNotingCells(Character ch, Func<bool> done, float maxSeconds, List<GridCell> cells)
  {
    List<int> turns = new List<int>();
    // Starts from the current cell, so the cell the enemy already stands on is not recorded.
    GridCell last = ch.CurrentGridCell;
    Host.RunUntil(delegate()
    {
      if (ch.CurrentGridCell != last && ch.CurrentGridCell != null)
      {
        last = ch.CurrentGridCell;
        cells.Add(last);
        turns.Add(_turns);
      }
      return done();
    }, maxSeconds);
    return turns;
  }

  [Fact]
  public void AFighterLandsThenTakesACellEveryTwoTurnsAndThreeWhenLeavingTheDesert()
  {
    HexagonalPath path = _scene.Paths[0];
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 0);
    // Landing counts as done once the controller is WaitNextTurn; the enemy must then be on the
    // path's first cell, and that cell must point back to it.
    Host.RunUntil(delegate() { return ch.controller.GetCurrentControllerType() == typeof(CharacterControllerWaitNextTurn); }, 2f);
    Assert.Same(path.oCellsPath[0], ch.CurrentGridCell);
    Assert.Same(ch, path.oCellsPath[0].CurrentCharacter);
    int landed = _turns;

    List<GridCell> cells = new List<GridCell>();
    List<int> turns = RunNotingCells(ch, delegate() { return ch.CurrentGridCell == path.oCellsPath[path.oCellsPath.Count - 1]; }, 40f, cells);

    // The recorded cells must be the path without its first cell, in order: no cell skipped or
    // visited twice.
    Assert.Equal(path.oCellsPath.GetRange(1, path.oCellsPath.Count - 1), cells);
    List<int> waits = new List<int>();
    int previous = landed;
    // Waits are the gaps between recorded turns, starting from the landing turn: landed at turn 3,
    // then cells at turns 5 and 7, gives waits 2 and 2.
    foreach (int turn in turns)
    {
      waits.Add(turn - previous);
      previous = turn;
    }
    // Rows 10-8 forest, 7-4 desert, 3-1 plain: one turn plus the fighter's one, plus one leaving
    // a desert cell.
    Assert.Equal(new List<int>() { 2, 2, 2, 3, 3, 3, 3, 2, 2 }, waits);
    // The first cell is released once the fighter has moved on.
    Assert.Null(path.oCellsPath[0].CurrentCharacter);
  }

  [Fact]
  public void AnEnemyWaitsBehindAnOccupiedCellAndMovesOnTheTurnAfterItIsFreed()
  {
    HexagonalPath path = _scene.Paths[0];
    // The blocker is taken from the pool but never sent; setting its CurrentGridCell alone is what
    // makes cell 1 occupied.
    Character blocker = _scene.Waves.GetACharacter(Character.ECharacterType.E_BASIC_FIGHTER).GetComponent<Character>();
    blocker.CurrentGridCell = path.oCellsPath[1];
    Character ch = Send(Character.ECharacterType.E_SPEEDY_KAMIKAZE, 0);

    Host.Run(6f);
    Assert.Same(path.oCellsPath[0], ch.CurrentGridCell);
    // A TurnToWait at or below zero means the kamikaze has no turns left to wait and is held only
    // by the occupied cell.
    Assert.True(ch.GetComponent<CharacterControllerWaitNextTurn>().TurnToWait <= 0);

    blocker.CurrentGridCell = null;
    int freed = _turns;
    List<GridCell> cells = new List<GridCell>();
    List<int> turns = RunNotingCells(ch, delegate() { return cells.Count > 0; }, 3f, cells);
    Assert.Same(path.oCellsPath[1], cells[0]);
    // The move comes on the first turn after the cell is freed: freed + 1.
    Assert.Equal(freed + 1, turns[0]);
  }

  [Fact]
  public void AFighterWalksToItsShootSpotThenItsStonesHitTheHut()
  {
    HexagonalPath path = _scene.Paths[1];
    ShootZone zone = (ShootZone)_scene.Zones[1];
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 1);
    int spot = ch.ShootProperties.shootSpot;
    // With one position now held by this fighter, two are left free.
    Assert.Equal(2, zone.AvailablePositionCount);

    Assert.True(Host.RunUntil(delegate() { return ch.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_SHOOTING; }, 60f));
    // The spot's point is stored in the path's local space, so localToWorldMatrix turns it into
    // the world position, which must match within 0.01.
    Vector3 spotPosition = path.transform.localToWorldMatrix.MultiplyPoint(path.GetComponent<DestinationPathArray>().points[spot]);
    Assert.True((ch.transform.position - spotPosition).magnitude < 0.01f);
    // At its spot the fighter occupies the matching destination cell and no longer holds the last
    // path cell.
    Assert.Same(path.oDestCellsPath[spot], ch.CurrentGridCell);
    Assert.Null(path.oCellsPath[path.oCellsPath.Count - 1].CurrentCharacter);

    Hut hut = _scene.Hut;
    int damage = ch.ShootProperties.DamageProperties.DamageMin;
    Assert.True(Host.RunUntil(delegate() { return hut.hitPointProperties.hitPoint < hut.hitPointProperties.maxHitPoint; }, 10f));
    Assert.Equal(typeof(CharacterControllerShooting), ch.controller.GetCurrentControllerType());
    // The fighter stays in its shooting controller, and the first hit takes exactly DamageMin off
    // the hut.
    Assert.Equal(hut.hitPointProperties.maxHitPoint - damage, hut.hitPointProperties.hitPoint);
  }

  [Fact]
  public void AKamikazeDivesOntoTheHutThenGoesBackToItsPoolAndFreesItsSpot()
  {
    ShootZone zone = (ShootZone)_scene.Zones[1];
    Character ch = Send(Character.ECharacterType.E_SPEEDY_KAMIKAZE, 1);
    List<Character.ECharacterEventType> events = new List<Character.ECharacterEventType>();
    // Events come from the character's own event, and exactly one, HAS_ARRIVED_END, must be
    // raised.
    ch.SomethingHappenToThisCharacter += delegate(GameObject go, Character.ECharacterEventType eventType) { events.Add(eventType); };
    Hut hut = _scene.Hut;
    int damage = ch.ShootProperties.DamageProperties.DamageMin;

    Assert.True(Host.RunUntil(delegate() { return events.Count > 0; }, 60f));
    Assert.Equal(new List<Character.ECharacterEventType>() { Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END }, events);
    Assert.Equal(hut.hitPointProperties.maxHitPoint - damage, hut.hitPointProperties.hitPoint);
    // After the dive the object is inactive with no controller and no cell, its spot is free again
    // (three positions) and no active enemy is left.
    Assert.False(ch.gameObject.activeSelf);
    Assert.Null(ch.controller.GetCurrentControllerType());
    Assert.Null(ch.CurrentGridCell);
    Assert.Equal(3, zone.AvailablePositionCount);
    Assert.Empty(_scene.Waves.ActiveEnnemies);
  }

  [Fact]
  public void AKilledEnemyFadesOutThenComesBackFromItsPoolWithFullHitPointsAtThePathStart()
  {
    HexagonalPath path = _scene.Paths[2];
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 2);
    Host.RunUntil(delegate() { return ch.CurrentGridCell == path.oCellsPath[2]; }, 20f);
    int maxHitPoint = ch.hitPointProperties.maxHitPoint;
    // Walking into the forest gave it the cover its next hit uses up.
    Assert.True(ch.InForest);

    DamageProperties hit = new DamageProperties();
    // Minimum and maximum are equal, so the damage is fixed at twice the maximum hit points.
    hit.DamageMin = 2 * maxHitPoint;
    hit.DamageMax = 2 * maxHitPoint;
    hit.PowerType = PowerCard.EEffectType.FIRE;
    ch.Hit(hit);
    // Death hands over to the death-effect controller at once and releases cell 2, while the
    // object stays active until the fade ends.
    Assert.Equal(typeof(CharacterDeathEffect), ch.controller.GetCurrentControllerType());
    Assert.Null(path.oCellsPath[2].CurrentCharacter);
    Assert.True(ch.gameObject.activeSelf);
    // The death effect and the fade last 1.5 s.
    Assert.True(Host.RunUntil(delegate() { return !ch.gameObject.activeSelf; }, 2f));

    Character again = Send(Character.ECharacterType.E_BASIC_FIGHTER, 2);
    // The pool hands back the same object, now with its hit points restored, and its first new
    // cell is path cell 1, so it starts again from the path's start.
    Assert.Same(ch, again);
    Assert.Equal(maxHitPoint, again.hitPointProperties.hitPoint);
    Assert.True(again.IsAlive);
    List<GridCell> cells = new List<GridCell>();
    RunNotingCells(again, delegate() { return cells.Count > 0; }, 5f, cells);
    Assert.Same(path.oCellsPath[1], cells[0]);
  }

  [Fact]
  public void OnlyTheCurrentControllerIsEnabledAndNullLeavesNone()
  {
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 0);
    ch.controller.SetNextController<CharacterControllerShootAndDie>();
    foreach (AbstractCharacterController controller in ch.GetComponents<AbstractCharacterController>())
    {
      // After the switch, exactly one of the character's controllers is enabled.
      Assert.Equal(controller is CharacterControllerShootAndDie, controller.enabled);
    }
    // Passing null disables every controller and leaves GetCurrentControllerType returning null.
    ch.controller.SetNextController(null);
    foreach (AbstractCharacterController controller in ch.GetComponents<AbstractCharacterController>())
    {
      Assert.False(controller.enabled);
    }
    Assert.Null(ch.controller.GetCurrentControllerType());
  }

  [Fact]
  public void AnEffectGoesBackToItsPoolWhenItEndsAndIsHandedOutAgain()
  {
    GameObject prefab = Host.Prefab("Puff");
    // Writes the private _duration as 0.5 s; the end callback passed to StartFx sends the effect
    // back to its pool through AutoDispose.
    Host.Set(prefab.AddComponent<SimpleFx>(), "_duration", 0.5f);
    GameObject fx = _scene.Effects.GetInstanceByPrefab(prefab);
    List<GameObject> ended = new List<GameObject>();
    fx.GetComponent<SimpleFx>().StartFx(delegate(GameObject go)
    {
      ended.Add(go);
      go.GetComponent<AutoDisposablePooledObject>().AutoDispose();
    });

    // 0.4 s falls before the 0.5 s duration and 0.6 s falls after it.
    Host.Run(0.4f);
    Assert.Empty(ended);
    Host.Run(0.2f);
    Assert.Equal(new List<GameObject>() { fx }, ended);
    Assert.False(fx.activeSelf);
    // The next request for this prefab gets the returned instance back, now active; a further
    // request while it is active yields a different instance.
    Assert.Same(fx, _scene.Effects.GetInstanceByPrefab(prefab));
    Assert.True(fx.activeSelf);
    Assert.NotSame(fx, _scene.Effects.GetInstanceByPrefab(prefab));
  }

  [Fact]
  public void WhileThePlayIsPausedAFallingEnemyStaysInTheAirTurnsStopAndTheIconsShowTheSlowDown()
  {
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 0);
    Host.Run(0.3f);
    Vector3 inTheAir = ch.transform.position;
    GameObject desertIcon = (GameObject)Host.Get(ch.GetComponent<CharacterIconsFeedback>(), "_desertIcone");
    int turns = _turns;

    _scene.Flow.Pause();
    // Through three paused seconds the position and the turn count stay unchanged, and the desert
    // icon shows the slow-down.
    Host.Run(3f);
    Assert.Equal(inTheAir, ch.transform.position);
    Assert.Equal(turns, _turns);
    Assert.True(desertIcon.activeSelf);

    _scene.Flow.Resume();
    // After the resume the fighter has landed in WaitNextTurn and exactly one turn has passed.
    Host.Run(1.1f);
    Assert.Equal(typeof(CharacterControllerWaitNextTurn), ch.controller.GetCurrentControllerType());
    Assert.Equal(turns + 1, _turns);
    Assert.False(desertIcon.activeSelf);

    // Once on a forest cell, a pause shows the slow-down and the resume puts the forest icon back.
    GameObject forestIcon = (GameObject)Host.Get(ch.GetComponent<CharacterIconsFeedback>(), "_forestIcone");
    Assert.True(Host.RunUntil(delegate() { return forestIcon.activeSelf; }, 10f));
    _scene.Flow.Pause();
    // One frame after the pause, and one after the resume, gives the icons time to update.
    Host.Frame();
    Assert.False(forestIcon.activeSelf);
    _scene.Flow.Resume();
    Host.Frame();
    Assert.True(forestIcon.activeSelf);
    Assert.False(desertIcon.activeSelf);
  }

  [Fact]
  public void AFrozenEnemyThawsBackToItsControllerWithoutItsIceBlock()
  {
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 0);
    GameObject iceBlock = new GameObject("IceBlock");
    iceBlock.transform.parent = ch.transform;
    iceBlock.SetActive(false);
    CharacterControllerFrozen frozen = ch.GetComponent<CharacterControllerFrozen>();
    // The test makes its own hidden ice block and places it in the frozen controller's private
    // field; TypeOfPreviousController names the controller the thaw returns to.
    Host.Set(frozen, "_iceblockObject", iceBlock);
    frozen.TypeOfPreviousController = typeof(CharacterControllerWaitNextTurn);

    ch.controller.SetNextController<CharacterControllerFrozen>();
    Assert.True(iceBlock.activeSelf);
    // After 1.1 s the freeze is over, the previous controller is back and the ice block is hidden.
    Host.Run(1.1f);
    Assert.Equal(typeof(CharacterControllerWaitNextTurn), ch.controller.GetCurrentControllerType());
    Assert.False(iceBlock.activeSelf);
  }

  [Fact]
  public void AnEnemysHitFeedbacksGiveBackTheirCoversAndColourAndWaitForAFreeWord()
  {
    Character ch = Send(Character.ECharacterType.E_BASIC_FIGHTER, 0);
    CharacterIceHitFeedback ice = ch.GetComponent<CharacterIceHitFeedback>();
    Material material = ((Renderer)Host.Get(ice, "_enemyRenderer")).materials[0];
    // The renderer's first material is tinted with the scene's FrozenColor on an ice hit; its
    // original colour is kept here to check that it comes back.
    Color colour = material.GetColor("_Color");

    // A second ice hit while the first cover is on: both covers go back once the effect ends.
    ice.Hit();
    // Kept before the second hit, because _iceCover then refers to the second cover.
    MeshRenderer firstCover = (MeshRenderer)Host.Get(ice, "_iceCover");
    Assert.Equal(_scene.Powers.FrozenColor, material.GetColor("_Color"));
    Host.Run(0.2f);
    ice.Hit();
    Host.Run(0.6f);
    Assert.False(firstCover.gameObject.activeSelf);
    Assert.False(((MeshRenderer)Host.Get(ice, "_iceCover")).gameObject.activeSelf);
    Assert.Equal(colour, material.GetColor("_Color"));

    // Both of its words are playing: a third one asked for, as the engine sends it, plays nothing.
    System.Reflection.MethodInfo playAWord = typeof(Character).GetMethod("PlayAnOnomatopoeia", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
    playAWord.Invoke(ch, null);
    playAWord.Invoke(ch, null);
    playAWord.Invoke(ch, null);
    Assert.Empty((List<GameObject>)Host.Get(ch, "_remainingOnomatopoeiaList"));
  }

  [Fact]
  public void APathMarksItsCellsAndTheDestinationsThatLieOnTheGrid()
  {
    HexagonalPath path = _scene.Paths[0];
    List<GameObject> markers = (List<GameObject>)Host.Get(path, "_pathPointsInstance");
    // A start, then a small and a big point for each further cell, then two for each destination.
    Assert.Equal(1 + 2 * (path.oCellsPath.Count - 1) + 2 * path.oDestCellsPath.Count, markers.Count);

    path.DestroyGraphicRepresentation();
    // A point at (500, 0, 500) gets no cell after RebuildSpline, and recreating the markers leaves
    // it out, so the count drops to one fewer destination.
    path.GetComponent<DestinationPathArray>().points.Add(new Vector3(500f, 0f, 500f));
    path.RebuildSpline();
    Assert.Null(path.oDestCellsPath[path.oDestCellsPath.Count - 1]);
    path.CreateGraphicRepresentation();
    Assert.Equal(1 + 2 * (path.oCellsPath.Count - 1) + 2 * (path.oDestCellsPath.Count - 1), markers.Count);
  }
}
