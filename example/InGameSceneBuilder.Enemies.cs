/*
 * Builds the enemies' side of the in-game scene and follows the enemies through the log.
 * BuildGridAndPaths lays three tagged ground boxes, has the hex grid make its cells over them,
 * adds the managers, then builds three paths whose cells it finds by column and row, and finally
 * the camera. BuildEnemyPrefabs derives each enemy type's stats and components from its enum name
 * and stores one prefab per type in CharacterPrefabs. HookEnemyOutput draws the paths, numbers
 * enemies in _enemyIds on their first landing, swaps its static event hooks for the new scene's
 * and adds EnemyWatcher, which compares each live enemy's state frame to frame; EnemyNamed and
 * EnemyName use the same numbering, so a name in the log can be used to find the enemy again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;
using Assets.CavemenWars.Scripts.Events;

/// <summary>
/// The enemies' part of the in-game scene: the ground (colliders tagged Plain, Desert, Forest), the
/// hex grid whose cells HexagonalGrid.CreateChilds makes over it, three paths across it to their
/// destination zones near the hut, the camera, the turn, effect, text, sound, level and path-graph
/// managers, and one enemy prefab per character type the missions send; and the output of the
/// enemies' lives (the wave part tells their spawn, this part names them #1, #2... from their
/// landing on).
/// </summary>
public partial class InGameSceneBuilder
{
  // The grid: 9 columns by 12 rows of hexagons of side 1, from x = -6, z = 0 towards +z; the hut
  // stands below row 0. Ground bands along z: plain near the hut, then desert, then forest.
  public Vector3 GridPosition = new Vector3(-6f, 0f, 0f);
  /// <summary>
  /// 9 columns (0 to 8) by 12 rows (0 to 11); the paths below use columns 1 to 6 and rows 0 to 10,
  /// all inside these bounds.
  /// </summary>
  public int GridColumns = 9;
  public int GridRows = 12;
  /// <summary>
  /// Handed to the TurnManager as its turn duration.
  /// </summary>
  public float TurnDuration = 1.0f;
  /// <summary>
  /// Handed to every enemy's wait controller.
  /// </summary>
  public int DesertTurnMalus = 1;
  // The character types the missions send, one prefab (and pool) each.
  public Character.ECharacterType[] EnemyTypes = new Character.ECharacterType[]
  {
    Character.ECharacterType.E_BASIC_FIGHTER,
    Character.ECharacterType.E_LONG_FIGHTER,
    Character.ECharacterType.E_BASIC_FIGHTER_ELITE,
    Character.ECharacterType.E_BASIC_KAMIKAZE,
    Character.ECharacterType.E_SPEEDY_KAMIKAZE,
  };

  public GameObject LevelObject;
  public TurnManager Turns;
  public FXManager Effects;
  public AnimatedTextManager Texts;
  public LevelManager Level;

  // Ids given to the enemies in the output, in order of first spawn.
  private Dictionary<Character, int> _enemyIds = new Dictionary<Character, int>();
  /// <summary>
  /// Counts the TurnManager's new turns since HookEnemyOutput last reset it; the log prefixes moves
  /// and waits with it.
  /// </summary>
  private int _turn;

  // The hooks of the last scene built, taken off the static events when the next one hooks its own.
  private static CharacterControllerSpawn.SpawnUnit _lastSpawnHook;
  private static Character.CharacterEventCallback _lastCharacterEventHook;
  private static Action<Character.ECharacterType> _lastAttackHutHook;

  partial void BuildGridAndPaths()
  {
    // Ground bands along z: plain from -2 to 6.5, desert from 6.5 to 12.5, forest from 12.5 to 22.
    BuildGround("GroundPlain", "Plain", -2f, 6.5f);
    BuildGround("GroundDesert", "Desert", 6.5f, 12.5f);
    BuildGround("GroundForest", "Forest", 12.5f, 22f);

    GameObject cellPrefab = Host.Prefab("Cell");
    cellPrefab.AddComponent<GridCell>();

    GameObject gridObject = new GameObject("HexagonalGrid");
    gridObject.transform.position = GridPosition;
    Grid = gridObject.AddComponent<HexagonalGrid>();
    Grid._NBColumn = GridColumns;
    Grid._NBRow = GridRows;
    // For a hexagon of side 1: 2 wide corner to corner, √3 tall flat side to flat side, with an
    // inner width of 1, the side's length.
    Grid._CellWidth = 2f;
    Grid._InnerRectWidth = 1f;
    Grid._CellHeight = Mathf.Sqrt(3f);
    Host.Set(Grid, "_Cell", cellPrefab.GetComponent<GridCell>());
    // As the editor's grid tool does: one cell over each tagged ground point.
    Grid.CreateChilds();

    // The managers come first because the next lines hand LevelObject to the LevelManager made
    // there.
    BuildManagers();

    LevelObject = new GameObject("Level");
    Host.Set(Level, "_levelSelected", LevelObject);
    // Left: a shoot zone of two spots; centre: a shoot zone of three; right: a plain zone, where
    // the enemies shoot from the last cell of the path and the next ones queue behind them.
    BuildPath("PathLeft", 2, DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_LEFT, new int[] { 1, 2 });
    BuildPath("PathCenter", 4, DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_CENTER, new int[] { 3, 4, 5 });
    BuildPath("PathRight", 6, DestinationZone.EDestinationZoneType.E_DESTINATION_ZONE_TYPE_RIGHT, null);

    GameObject cameraObject = new GameObject("MainCamera");
    cameraObject.tag = "MainCamera";
    // The camera stands 20 up and 10 back and looks down at 55 degrees towards +z, over the field.
    cameraObject.transform.position = new Vector3(0f, 20f, -10f);
    cameraObject.transform.rotation = Quaternion.Euler(55f, 0f, 0f);
    Camera = cameraObject.AddComponent<Camera>();
    cameraObject.AddComponent<CameraController>();
    cameraObject.AddComponent<TouchInputController>();
  }

  /// <summary>
  /// The box's centre is half a unit down and it is 1 high, so its top face is at y = 0; the plain
  /// band, for example, is centred at z 2.25 and 8.5 deep.
  /// </summary>
  private void BuildGround(string name, string tag, float zMin, float zMax)
  {
    GameObject ground = new GameObject(name);
    ground.tag = tag;
    ground.transform.position = new Vector3(0f, -0.5f, (zMin + zMax) / 2f);
    BoxCollider box = ground.AddComponent<BoxCollider>();
    box.size = new Vector3(20f, 1f, zMax - zMin);
  }

  private void BuildManagers()
  {
    Turns = ManagersObject.AddComponent<TurnManager>();
    Host.Set(Turns, "_turnDuration", TurnDuration);

    Effects = ManagersObject.AddComponent<FXManager>();

    Texts = ManagersObject.AddComponent<AnimatedTextManager>();
    GameObject textPrefab = Host.Prefab("FloatingText");
    textPrefab.AddComponent<UILabel>();
    Host.Set(Texts, "_textPrefab", textPrefab);

    SoundManager sounds = ManagersObject.AddComponent<SoundManager>();
    // Shoot sounds last 0.3 seconds and explosion sounds 0.5.
    Host.Set(sounds, "_shootSoundPrefab", FxPrefab("ShootSound", 0.3f));
    Host.Set(sounds, "_shootExplosionSoundPrefab", FxPrefab("ShootExplosionSound", 0.5f));

    Level = ManagersObject.AddComponent<LevelManager>();

    HexagonalGraph graph = ManagersObject.AddComponent<HexagonalGraph>();
    Host.Set(graph, "_pathStartPointPrefab", Host.Prefab("PathStartPoint"));
    Host.Set(graph, "_pathBigPointPrefab", Host.Prefab("PathBigPoint"));
    Host.Set(graph, "_pathSmallPointPrefab", Host.Prefab("PathSmallPoint"));
    Host.Set(graph, "_pathEndPointPrefab", Host.Prefab("PathEndPoint"));
  }

  private GameObject FxPrefab(string name, float duration)
  {
    GameObject prefab = Host.Prefab(name);
    Host.Set(prefab.AddComponent<SimpleFx>(), "_duration", duration);
    return prefab;
  }

  /// <summary>
  /// A path down one column from the far forest row 10 to row 1, ending in a zone whose spots (if
  /// any) are the cells of the given columns on row 0.
  /// </summary>
  private void BuildPath(string name, int column, DestinationZone.EDestinationZoneType zoneType, int[] spotColumns)
  {
    GameObject pathObject = new GameObject(name);
    pathObject.transform.parent = LevelObject.transform;
    HexagonalPath path = pathObject.AddComponent<HexagonalPath>();
    path.oCellsPath = new List<GridCell>();
    // Rows 10 down to 1, ten cells, added from the far end so the path's first cell is where the
    // enemy starts.
    for (int row = 10; row >= 1; row--)
    {
      path.oCellsPath.Add(GridCellAt(column, row));
    }

    DestinationPathArray spots = pathObject.AddComponent<DestinationPathArray>();
    DestinationZone zone;
    if (spotColumns != null)
    {
      foreach (int spotColumn in spotColumns)
      {
        // Each spot is the world position of a row 0 cell, turned into the path object's local
        // space.
        spots.points.Add(pathObject.transform.worldToLocalMatrix.MultiplyPoint(GridCellAt(spotColumn, 0).transform.position));
      }
      // A path with spots gets a ShootZone; without spots it gets a plain DestinationZone.
      zone = pathObject.AddComponent<ShootZone>();
    }
    else
    {
      zone = pathObject.AddComponent<DestinationZone>();
    }
    Host.Set(zone, "_destinationZoneType", zoneType);

    // The spline is rebuilt only after the path's cells are all in place.
    path.RebuildSpline();
    Paths.Add(path);
    Zones.Add(zone);
  }

  /// <summary>
  /// A linear search through every grid cell; a column or row outside the grid, such as column 9,
  /// throws instead of returning null.
  /// </summary>
  private GridCell GridCellAt(int column, int row)
  {
    foreach (GridCell cell in Grid.GridCells())
    {
      if (cell._XPos == column && cell._YPos == row)
      {
        return cell;
      }
    }
    throw new ArgumentException("No grid cell at column " + column + ", row " + row);
  }

  partial void BuildEnemyPrefabs()
  {
    GameObject projectilePrefab = Host.Prefab("EnemyProjectile");
    Host.Set(projectilePrefab.AddComponent<PowerProjectileDirectionnal>(), "_speed", 12f);
    SimpleFx explosionPrefab = FxPrefab("ShootExplosion", 0.5f).GetComponent<SimpleFx>();
    GameObject fireHitFx = FxPrefab("FireHitFx", 0.5f);
    GameObject piercingHitFx = FxPrefab("PiercingHitFx", 0.5f);
    GameObject iceCoverPrefab = Host.Prefab("IceCover");
    iceCoverPrefab.AddComponent<MeshRenderer>().material = new Material();
    List<GameObject> onomatopoeias = new List<GameObject>();
    foreach (string word in new string[] { "Bam", "Pow" })
    {
      GameObject wordPrefab = Host.Prefab(word);
      wordPrefab.AddComponent<OnomatopoeiaEffect>();
      onomatopoeias.Add(wordPrefab);
    }

    // Stats come from the type's name: for example E_BASIC_FIGHTER_ELITE (not kamikaze, not
    // speedy, rank 2) gets 40 hit points, 10 damage, 20 points, speed 5 and one turn between
    // moves, while E_SPEEDY_KAMIKAZE gets 10 hit points, 15 damage, 20 points, speed 7, no wait
    // and dies when it shoots.
    foreach (Character.ECharacterType type in EnemyTypes)
    {
      string typeName = type.ToString();
      bool kamikaze = typeName.Contains("KAMIKAZE");
      // A name containing LONG counts as speedy, so E_LONG_FIGHTER moves without waiting at speed
      // 7.
      bool speedy = typeName.Contains("SPEEDY") || typeName.Contains("LONG");
      // Elite enemies have twice the base stats.
      float rank = typeName.EndsWith("_ELITE") ? 2f : 1f;

      GameObject prefab = Host.Prefab("Enemy_" + typeName);
      Character character = prefab.AddComponent<Character>();
      character.characterType = type;
      character.DieWhenShooting = kamikaze;
      character.TurnToWaitBetweenMove = speedy ? 0 : 1;
      character.speedProperties = new SpeedProperties();
      Host.Set(character.speedProperties, "_speed", speedy ? 7f : 5f);
      Host.Set(character.ShootProperties, "_shootCooldown", 3f);
      Host.Set(character.ShootProperties, "_projectilePrefab", projectilePrefab);
      Host.Set(character.ShootProperties, "_projectileSpeed", 12f);
      int baseHp = kamikaze ? 10 : 20;
      int baseDamage = kamikaze ? 15 : 5;
      Host.Set(character, "_baseHp", (int)(baseHp * rank));
      Host.Set(character, "_baseDamage", (int)(baseDamage * rank));
      // Points are 10 for a fighter and 20 for a kamikaze, times the rank.
      Host.Set(character, "_basePoints", (int)((kamikaze ? 2 : 1) * rank * 10));
      Host.Set(character.hitPointProperties, "_maxHp", (int)(baseHp * rank));
      Host.Set(character.hitPointProperties, "_currentHp", (int)(baseHp * rank));
      Host.Set(character.hitPointProperties, "_armorType", kamikaze ? HittableArmorType.E_KAMIKAZE : HittableArmorType.E_FIGHTER);
      // The height, one unit above the feet, that shots aim at; the tap command aims at the same
      // point.
      Host.Set(character, "_powerProjectileOffset", new Vector3(0f, 1f, 0f));
      // Each prefab gets its own copy of the list, sharing only the word prefabs.
      Host.Set(character, "_onomatopoeiaList", new List<GameObject>(onomatopoeias));
      // The loot part's tables, made before the prefabs.
      Host.Set(character, "_lootTableSet", LootTables);

      BoxCollider box = prefab.AddComponent<BoxCollider>();
      // The box reaches from the enemy's feet to 2 units up.
      box.center = new Vector3(0f, 1f, 0f);
      box.size = new Vector3(1f, 2f, 1f);

      GameObject sprite = EnemyChild(prefab, "Sprite");
      MeshRenderer spriteRenderer = sprite.AddComponent<MeshRenderer>();
      spriteRenderer.material = new Material();
      sprite.AddComponent<FaceUpCamera>();
      Host.Set(character, "_enemyRenderer", spriteRenderer);

      GameObject lifeBar = EnemyChild(prefab, "LifeBar");
      MeshRenderer lifeBarRenderer = lifeBar.AddComponent<MeshRenderer>();
      lifeBarRenderer.material = new Material();
      CharacterLifeFeedback life = prefab.AddComponent<CharacterLifeFeedback>();
      Host.Set(life, "_renderer", lifeBarRenderer);
      // Three life thresholds, each paired with one texture of the list below.
      Host.Set(life, "_lifeRatioList", new List<float>() { 0.34f, 0.67f, 1f });
      Host.Set(life, "_textureList", new List<Texture>() { new Texture2D(64, 8), new Texture2D(64, 8), new Texture2D(64, 8) });
      Host.Set(character, "_lifeFeedback", life);

      Host.Set(character, "_soundEnemyHit", EnemyChild(prefab, "SoundHit").AddComponent<SimpleFx>());

      CharacterOrientation orientation = prefab.AddComponent<CharacterOrientation>();
      Host.Set(orientation, "_textureBottomRight", new Texture2D(300, 150));
      Host.Set(orientation, "_textureTopLeft", new Texture2D(300, 150));
      Host.Set(orientation, "_textureBottomRightResolution", new Vector2(300f, 150f));
      Host.Set(orientation, "_textureTopLeftResolution", new Vector2(300f, 150f));
      Host.Set(orientation, "_characterRenderer", spriteRenderer);

      CharacterIconsFeedback icons = prefab.AddComponent<CharacterIconsFeedback>();
      GameObject forestIcon = EnemyChild(prefab, "ForestIcon");
      forestIcon.SetActive(false);
      GameObject desertIcon = EnemyChild(prefab, "DesertIcon");
      desertIcon.SetActive(false);
      Host.Set(icons, "_forestIcone", forestIcon);
      Host.Set(icons, "_desertIcone", desertIcon);

      BuildHitFeedbacks(prefab, spriteRenderer, fireHitFx, piercingHitFx, iceCoverPrefab);
      BuildControllers(prefab, explosionPrefab);
      prefab.AddComponent<SimpleMover>();

      // Keyed by type, so a type listed twice in EnemyTypes keeps only its last prefab.
      CharacterPrefabs[type] = prefab;
    }
  }

  private GameObject EnemyChild(GameObject parent, string name)
  {
    GameObject child = new GameObject(name);
    child.transform.parent = parent.transform;
    child.transform.localPosition = Vector3.zero;
    return child;
  }

  private void BuildHitFeedbacks(GameObject prefab, MeshRenderer spriteRenderer, GameObject fireHitFx, GameObject piercingHitFx, GameObject iceCoverPrefab)
  {
    // One flash per effect type, each turning the sprite red and fading from 1 to 0 over 0.3
    // seconds.
    foreach (PowerCard.EEffectType effect in new PowerCard.EEffectType[] { PowerCard.EEffectType.FIRE, PowerCard.EEffectType.ICE, PowerCard.EEffectType.PIERCING })
    {
      CharacterHitFeedback flash = prefab.AddComponent<CharacterHitFeedback>();
      Host.Set(flash, "_powerType", effect);
      Host.Set(flash, "_characterRenderer", spriteRenderer);
      Host.Set(flash, "_curve", new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f)));
      Host.Set(flash, "_effectDuration", 0.3f);
      Host.Set(flash, "_feedbackColor", Color.red);
    }

    CharacterFireHitFeedback fire = prefab.AddComponent<CharacterFireHitFeedback>();
    Host.Set(fire, "_burnMaterialPrefab", new Material());
    Host.Set(fire, "_characterRenderer", spriteRenderer);
    Host.Set(fire, "_hitSimpleFx", fireHitFx);

    CharacterIceHitFeedback ice = prefab.AddComponent<CharacterIceHitFeedback>();
    Host.Set(ice, "_iceCoverPrefab", iceCoverPrefab);
    Host.Set(ice, "_enemyRenderer", spriteRenderer);

    CharacterPiercingHitFeedback piercing = prefab.AddComponent<CharacterPiercingHitFeedback>();
    Host.Set(piercing, "_hitSimpleFx", piercingHitFx);
    Host.Set(piercing, "_characterRenderer", spriteRenderer);
    Host.Set(piercing, "_effectMaterialPrefab", new Material());
  }

  private void BuildControllers(GameObject prefab, SimpleFx explosionPrefab)
  {
    CharacterControllerSpawn spawn = prefab.AddComponent<CharacterControllerSpawn>();
    // An enemy falls from 10 units up over 0.8 seconds.
    Host.Set(spawn, "_timeToFall", 0.8f);
    Host.Set(spawn, "_heightSky", 10f);

    CharacterControllerWaitNextTurn wait = prefab.AddComponent<CharacterControllerWaitNextTurn>();
    Host.Set(wait, "_desertTurnMalus", DesertTurnMalus);

    CharacterControllerWalking walking = prefab.AddComponent<CharacterControllerWalking>();
    Host.Set(walking, "_soundEnemyLand", EnemyChild(prefab, "SoundLand").AddComponent<SimpleFx>());

    CharacterControllerShooting shooting = prefab.AddComponent<CharacterControllerShooting>();
    Host.Set(shooting, "_humanThrowingAttack", EnemyChild(prefab, "ThrowAttack").AddComponent<SimpleFx>());
    Host.Set(shooting, "_shootExplosionPrefab", explosionPrefab);

    CharacterControllerShootAndDie shootAndDie = prefab.AddComponent<CharacterControllerShootAndDie>();
    Host.Set(shootAndDie, "_shootExplosionPrefab", explosionPrefab);

    prefab.AddComponent<CharacterControllerSimpleDeath>();
    prefab.AddComponent<CharacterControllerEndGame>();

    CharacterControllerDiedAndContinue diedAndContinue = prefab.AddComponent<CharacterControllerDiedAndContinue>();
    // The die clip lasts 1 second and does not play on its own; only the DiedAndContinue
    // controller is given the animation.
    Animation dieAnimation = prefab.AddComponent<Animation>();
    AnimationClip dieClip = new AnimationClip();
    dieClip.name = "Die";
    dieClip.length = 1f;
    dieAnimation.playAutomatically = false;
    dieAnimation.clip = dieClip;
    Host.Set(diedAndContinue, "_anim", dieAnimation);

    prefab.AddComponent<CharacterControllerFrozen>();
    prefab.AddComponent<CharacterControllerFireDeath>();
    prefab.AddComponent<CharacterControllerIceDeath>();
    prefab.AddComponent<CharacterControllerPiercingDeath>();
    prefab.AddComponent<CharacterControllerEnterTeleport>();
    prefab.AddComponent<CharacterControllerLeaveTeleport>();

    CharacterDeathEffect death = prefab.AddComponent<CharacterDeathEffect>();
    Host.Set(death, "_deathEffectMaterial", new Material());
    Host.Set(death, "_effectCurve", new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f)));
    Host.Set(death, "_fadeOutCurve", new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f)));
    Host.Set(death, "_explosiveColor", new Color(1f, 0.4f, 0f));
    Host.Set(death, "_corrosiveColor", new Color(0.4f, 0.8f, 1f));
    Host.Set(death, "_gravityColor", new Color(0.6f, 0.6f, 0.6f));
  }

  partial void HookEnemyOutput()
  {
    // As the editor's graph tool does, once the level and the graph's prefabs are awake.
    foreach (HexagonalPath path in Paths)
    {
      // Called here, after the level and the graph's prefabs are awake, rather than while the
      // paths are built.
      path.CreateGraphicRepresentation();
    }

    // Each new scene starts numbering at #1 and counting turns at 0.
    _enemyIds.Clear();
    _turn = 0;
    Turns.OnNewTurn += delegate()
    {
      _turn++;
    };

    // The static events outlive the scene, so the previous scene's hooks come off before this
    // scene's go on.
    CharacterControllerSpawn.UnitHasSpawn -= _lastSpawnHook;
    Character.SomethingHappenToAnyCharacter -= _lastCharacterEventHook;
    CharacterControllerShootAndDie.OnAttackHutAction -= _lastAttackHutHook;

    // An enemy gets its number on its first landing only; back from the pool it keeps it, and
    // numbers run 1, 2, 3 in order of first spawn.
    _lastSpawnHook = delegate(Character ch)
    {
      if (!_enemyIds.ContainsKey(ch))
      {
        _enemyIds.Add(ch, _enemyIds.Count + 1);
      }
      CharacterControllerWalking walking = ch.GetComponent<CharacterControllerWalking>();
      Log("enemy landed: " + EnemyName(ch) + " on " + CellName(ch.CurrentGridCell) + " of " + walking.AssociatedPath.name
        + ", heading for spot " + ch.ShootProperties.shootSpot + ", HP " + ch.hitPointProperties.hitPoint + "/" + ch.hitPointProperties.maxHitPoint);
    };
    // Heard after the WaveManager's own listener, so an enemy leaving the game is already back in
    // its pool.
    _lastCharacterEventHook = delegate(GameObject go, Character.ECharacterEventType eventType)
    {
      Character ch = go.GetComponent<Character>();
      if (eventType == Character.ECharacterEventType.E_CHARACTER_EVENT_DIED)
      {
        Log("enemy died: " + EnemyName(ch) + " (HP " + ch.hitPointProperties.hitPoint + ")");
      }
      else
      {
        // Any event other than a death or an arrival at the end is logged as the body gone.
        string what = eventType == Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END ? "reached the hut" : "body gone";
        Log("enemy " + what + ": " + EnemyName(ch) + (go.activeSelf ? "" : ", back to its pool"));
      }
    };
    _lastAttackHutHook = delegate(Character.ECharacterType type)
    {
      Log("kamikaze " + type + " dived onto the hut");
    };
    CharacterControllerSpawn.UnitHasSpawn += _lastSpawnHook;
    Character.SomethingHappenToAnyCharacter += _lastCharacterEventHook;
    CharacterControllerShootAndDie.OnAttackHutAction += _lastAttackHutHook;

    // Floating texts over an enemy are named as the log names it; over anything else, by the
    // target's object name.
    Texts.TextWritten += delegate(string text, string animationName, Transform target)
    {
      Character ch = target.GetComponent<Character>();
      Log("floating text \"" + text + "\" (" + animationName + ") over " + (ch != null ? EnemyName(ch) : target.name));
    };

    // The watcher reads the builder's _enemyIds and _turn every frame, so it is added last.
    EnemyWatcher watcher = ManagersObject.AddComponent<EnemyWatcher>();
    watcher.Builder = this;
  }

  /// <summary>
  /// The enemy on the field that the log names so (E_BASIC_FIGHTER#1), or null.
  /// </summary>
  public Character EnemyNamed(string name)
  {
    // Only enemies active in the hierarchy match, so one back in its pool is not found even though
    // it keeps its number.
    foreach (Character ch in _enemyIds.Keys)
    {
      if (ch != null && ch.gameObject.activeInHierarchy && EnemyName(ch) == name)
      {
        return ch;
      }
    }
    return null;
  }

  /// <summary>
  /// An enemy that has not landed yet is named by its type alone.
  /// </summary>
  private string EnemyName(Character ch)
  {
    int id;
    if (!_enemyIds.TryGetValue(ch, out id))
    {
      return ch.characterType.ToString();
    }
    return ch.characterType + "#" + id;
  }

  private string CellName(GridCell cell)
  {
    if (cell == null)
    {
      return "no cell";
    }
    // The terrain type's name loses its first character and is lowercased.
    return "cell (" + cell._XPos + "," + cell._YPos + ") " + cell.CellTerrainType.ToString().Substring(1).ToLowerInvariant();
  }

  /// <summary>
  /// Reads the live enemies' state every frame and tells what changed: a cell entered, a wait
  /// behind an occupied cell, a shoot spot reached, a stone thrown, the stop at the mission's end.
  /// </summary>
  private class EnemyWatcher : MonoBehaviour
  {
    /// <summary>
    /// Set right after the watcher is added; LateUpdate reads Waves, _enemyIds and _turn through
    /// it.
    /// </summary>
    public InGameSceneBuilder Builder;

    /// <summary>
    /// The values of one enemy at the end of the last frame it was checked.
    /// </summary>
    private class Seen
    {
      public GridCell Cell;
      public Character.ECharacterState State;
      public bool Blocked;
      public float TimeSinceLastShot;
      public Type Controller;
    }

    private Dictionary<Character, Seen> _seen = new Dictionary<Character, Seen>();

    /// <summary>
    /// Runs after the frame's updates, so each enemy's cell, state and timers are those of the
    /// finished frame.
    /// </summary>
    private void LateUpdate()
    {
      foreach (GameObject go in Builder.Waves.ActiveEnnemies)
      {
        Character ch = go.GetComponent<Character>();
        // Enemies not started or never landed are left alone, so they are not compared against
        // stale values.
        if (!ch.Started || !Builder._enemyIds.ContainsKey(ch))
        {
          continue;
        }

        // Seen afresh while it falls from the sky: a pooled enemy starts a new life.
        Seen seen;
        // Still falling or never seen: the baseline is taken and nothing is logged this frame, so
        // a pooled enemy's new life is not compared with its old one.
        if (!_seen.TryGetValue(ch, out seen) || ch.controller.GetCurrentControllerType() == typeof(CharacterControllerSpawn))
        {
          seen = new Seen();
          seen.Cell = ch.CurrentGridCell;
          seen.State = ch.CharacterState;
          _seen[ch] = seen;
          continue;
        }

        // A move is logged only onto a real cell and not while dying.
        if (ch.CurrentGridCell != seen.Cell && ch.CurrentGridCell != null && ch.CharacterState != Character.ECharacterState.E_CHARACTER_STATE_DYING)
        {
          Builder.Log("turn " + Builder._turn + ": " + Builder.EnemyName(ch) + " moves to " + Builder.CellName(ch.CurrentGridCell));
        }
        seen.Cell = ch.CurrentGridCell;

        if (ch.CharacterState != seen.State && ch.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_SHOOTING)
        {
          Builder.Log("enemy reached its shoot spot: " + Builder.EnemyName(ch) + " at spot " + ch.ShootProperties.shootSpot + " of " + ch.GetComponent<CharacterControllerWalking>().AssociatedPath.name
            + (ch.DieWhenShooting ? ", will dive" : ", will shoot"));
        }
        seen.State = ch.CharacterState;

        // A wait that is over while the enemy is still waiting: its next cell is taken.
        CharacterControllerWaitNextTurn wait = ch.GetComponent<CharacterControllerWaitNextTurn>();
        // Blocked means the wait is over but the enemy is still walking, which the log reads as
        // its next cell being taken; it is logged once when it begins.
        bool blocked = wait.enabled && wait.TurnToWait <= 0 && ch.CharacterState == Character.ECharacterState.E_CHARACTER_STATE_WALKING;
        if (blocked && !seen.Blocked)
        {
          Builder.Log("turn " + Builder._turn + ": " + Builder.EnemyName(ch) + " waits on " + Builder.CellName(ch.CurrentGridCell) + " behind an occupied cell");
        }
        seen.Blocked = blocked;

        CharacterControllerShooting shooting = ch.GetComponent<CharacterControllerShooting>();
        // The time since the last shot only drops when a shot resets it: going from 2.9 to 0.02
        // logs a throw; while shooting is off the baseline is 0, so turning it on logs nothing.
        if (shooting.enabled && shooting.TimeSinceLastShot < seen.TimeSinceLastShot)
        {
          Builder.Log("enemy shoots at the hut: " + Builder.EnemyName(ch));
        }
        seen.TimeSinceLastShot = shooting.enabled ? shooting.TimeSinceLastShot : 0f;

        Type controller = ch.controller.GetCurrentControllerType();
        // Logged once, on the frame the end game controller takes over.
        if (controller == typeof(CharacterControllerEndGame) && seen.Controller != controller)
        {
          Builder.Log("enemy stops for the end of the mission: " + Builder.EnemyName(ch) + (ch.GetComponent<CharacterControllerEndGame>().victory ? " (players' victory)" : " (players' defeat)"));
        }
        seen.Controller = controller;
      }
    }
  }
}
