/*
 * Runs one power card's effects: projectiles launched from the hut at enemies or cells, or a
 * projectile rain, followed by damage, hit effects and kill events. Init must run first, since it
 * fetches the grid, power and rain managers and builds one cooldown timer per power type. Start
 * and StartRain are gated on those cooldowns. Targeted hits come back through OnFXHit, and rain
 * shots through Explosion and ExplosionDetectionDone; both paths end in DamageHittable. A separate
 * lifetime timer, started by Activate, calls back when the card runs out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class PowerController : LootItemController
{
    // enum & static
    public enum ELaunchSource
    {
        E_OVER_TARGET,
        E_HUT
    }

    /// <summary>
    /// E_POWER_COUNT is not a power: PowerTypes stops before it, so only the first three members
    /// get cooldown timers.
    /// </summary>
    public enum EPowerType
    {
        E_AREA,
        E_LOCAL,
        E_GLOBAL,
        E_POWER_COUNT
    }

    /// <summary>
    /// Yields E_AREA, E_LOCAL and E_GLOBAL in that order, counting up to the integer value of
    /// E_POWER_COUNT.
    /// </summary>
    public static IEnumerable<EPowerType> PowerTypes()
    {
        for (int i = 0; i < (int)EPowerType.E_POWER_COUNT; ++i)
            yield return (EPowerType)i;
    }

    public delegate void PowerEvent(EPowerType type);
    /// <summary>
    /// Invoked with the power type when that type's cooldown timer ends. SynchronizeCooldown only
    /// wires it to a timer if it is already set at that call, and Desactivate clears it.
    /// </summary>
    public PowerEvent OnPowerCooldownFinished;

    /// <summary>
    /// One timer per power type, built in Init; Start and StartRain refuse a type while its timer's
    /// inTimer flag is set.
    /// </summary>
    private Dictionary<EPowerType, GameplayTimer> _cooldowns;
    public Dictionary<EPowerType, GameplayTimer> Cooldowns { get { return _cooldowns; } }

    /// <summary>
    /// Static damage multipliers per effect type, shared by all controllers. Boost multiplies both
    /// damage bounds by the entry for the card's effect type. Every entry starts at 1, which leaves
    /// damage unchanged.
    /// </summary>
    public static Dictionary<PowerCard.EEffectType, float> BoostFactorsByType = new Dictionary<PowerCard.EEffectType, float>()
    {
        { PowerCard.EEffectType.FIRE, 1f },
        { PowerCard.EEffectType.ICE, 1f },
        { PowerCard.EEffectType.PIERCING, 1f },
    };

    /// <summary>
    /// Static per-effect-type counters shared by all controllers, each starting at 0.
    /// </summary>
    public static Dictionary<PowerCard.EEffectType, int> BoostNumberByType = new Dictionary<PowerCard.EEffectType, int>()
    {
        { PowerCard.EEffectType.FIRE, 0 },
        { PowerCard.EEffectType.ICE, 0 },
        { PowerCard.EEffectType.PIERCING, 0 },
    };


    /// <summary>
    /// Multiplies every card's rarity duration in GetPowerCardDuration, for all controllers at
    /// once.
    /// </summary>
    public static float PowerDurationModifier = 1f;

    private HexagonalGrid _grid;
    private PowerManager _powerManager;
    private ProjectilesRain _projectileRainManager;
    private GameplayTimer _powerTimer;
    private SimpleFx _cameraShakeFX;
    private bool _hasSubscribeRainEnd = false;
    public static event Action ResetCooldownPowers;

    /// <summary>
    /// While false, Update stops advancing the lifetime timer of every controller, so no card's
    /// duration runs out.
    /// </summary>
    private static bool _consummable = true;
    public static bool Consummable
    {
        get { return _consummable; }
        set { _consummable = value; }
    }

    /// <summary>
    /// While false, Update leaves every controller's E_GLOBAL cooldown frozen; the other cooldowns
    /// keep running.
    /// </summary>
    private static bool _globalUpdateEnabled = true;
    public static bool GlobalUpdateEnabled
    {
        get { return _globalUpdateEnabled; }
        set { _globalUpdateEnabled = value; }
    }

    /// <summary>
    /// Overwrites the global cooldown's progress ratio directly. It needs Init to have built the
    /// cooldown table first.
    /// </summary>
    public void SetGlobalCooldown(float ratio)
    {
        var timer = _cooldowns[PowerController.EPowerType.E_GLOBAL];
        timer.timerRatio = ratio;
    }

    public override void Init()
    {
        // get manager
        _grid = CavemenSingleton.HexagonalGrid;
        // The managers are fetched before the cooldown loop, because SynchronizeCooldown reads
        // cooldown lengths from the power manager.
        _powerManager = CavemenSingleton.PowerManager;
        _projectileRainManager = CavemenSingleton.ProjectilesRainManager;

        // init timers
        _cooldowns = new Dictionary<EPowerType, GameplayTimer>();
        // Each type gets a fresh timer, which SynchronizeCooldown sets up and starts at once, so
        // every power's cooldown is running as soon as Init ends.
        foreach (EPowerType type in PowerTypes())
        {
            _cooldowns.Add(type, new GameplayTimer());
            SynchronizeCooldown(type);
        }
        _powerTimer = new GameplayTimer();
    }

    /// <summary>
    /// Removes the rain-end subscription if StartRain made one that RainHasEnded has not yet
    /// removed, so the rain manager stops calling this destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        if (_hasSubscribeRainEnd)
        {
            _hasSubscribeRainEnd = false;
            CavemenSingleton.ProjectilesRainManager.RainHasEnded -= RainHasEnded;
        }
    }

    // actions
    private void ResetCooldowns()
    {
        // Resets every cooldown timer, then raises the static ResetCooldownPowers event once.
        foreach (KeyValuePair<EPowerType, GameplayTimer> association in _cooldowns)
        {
            association.Value.ResetTimer();
        }
        if (ResetCooldownPowers != null)
            ResetCooldownPowers();
    }

    /// <summary>
    /// Restarts one type's cooldown. E_GLOBAL takes the card's CooldownGlobal. The other types take
    /// the power manager's entry matching the card's projectile type, so E_AREA and E_LOCAL get the
    /// same length.
    /// </summary>
    public void SynchronizeCooldown(EPowerType type)
    {
        GameplayTimer timer = _cooldowns[type];
        timer.ResetTimer();
        if (type == EPowerType.E_GLOBAL)
            timer.TimerDuration = Card.CooldownGlobal;
        else
        {
            timer.TimerDuration = _powerManager.Infos.PowerCooldowns.Find(
                delegate(PowerManager.PowerTypeFloatAssociation assoc)
                {
                    return assoc.Type == Card.ProjectileType;
                }).FloatValue;
        }

        // A handler capturing type is added on each call, but only when a listener is set at that
        // moment.
        if (OnPowerCooldownFinished != null)
            timer.timerEndedEvent += delegate()
            {
                OnPowerCooldownFinished(type);
            };

        timer.StartTimer();
    }

    /// <summary>
    /// True when the type's timer is not in its running state.
    /// </summary>
    public bool IsCooldownOver(EPowerType type)
    {
        return !_cooldowns[type].inTimer;
    }

    public float GetCooldownRatio(EPowerType type)
    {
        return _cooldowns[type].timerRatio;
    }

    public float GetCooldownTime(EPowerType type)
    {
        return _cooldowns[type].timerTime;
    }

    public float GetPowerTimer()
    {
        return _powerTimer.timerTime;
    }

    /// <summary>
    /// Seconds left on the card, with both values truncated before subtracting: a 10.0 duration and
    /// 3.7 seconds elapsed give 10 - 3 = 7.
    /// </summary>
    public int GetRestingTimer()
    {
        return (int)GetPowerCardDuration() - (int)_powerTimer.timerTime;
    }
    /// <summary>
    /// Looks up the card rarity's base duration in the power manager's table and scales it by
    /// PowerDurationModifier, so 8 seconds with a modifier of 1.5 gives 12.
    /// </summary>
    public float GetPowerCardDuration()
    {
        return _powerManager.Infos.PowerRarityDuration.Find(
            delegate(PowerManager.PowerRarityFloatAssociation assoc)
            {
                return assoc.Rarity == Card.Rarity;
            }).FloatValue * PowerDurationModifier;
    }


    public float GetPowerTimerRatio()
    {
        return _powerTimer.timerRatio;
    }

    public GridCell GetTouchedCell(Vector2 position)
    {
        return _grid.GetCellFromScreenCoordinates(position);
    }

    /// <summary>
    /// Returns an empty list when the position is off the grid; otherwise returns a new list copied
    /// from the cells within areaRadius of the touched cell.
    /// </summary>
    public IList<GridCell> GetTouchedCells(Vector2 position, float areaRadius)
    {
        GridCell centerCell = _grid.GetCellFromScreenCoordinates(position);
        if (centerCell == null)
        {
            return new List<GridCell>();
        }
        List<GridCell> cells = new List<GridCell>(_grid.GetCellsFromArea(centerCell, areaRadius));
        return cells;
    }

    private Vector3 PowerSizeFromCardStrength()
    {
        // Strength is divided by 8 as a float, so a strength of 4 samples ScaleFromStrength at
        // 0.5; the sampled value scales all three axes equally.
        return _powerManager.ScaleFromStrength.Evaluate(Card.Strength / 8.0f) * Vector3.one;
    }

    private Vector3 ComputeOffset(Transform target)
    {
        Character character = target.gameObject.GetComponent<Character>();

        if (character != null) //We offset only is target is a character
        {
            return character.PowerProjectileOffset;
        }
        return Vector3.zero;
    }

    private bool StartRainEffect(GridCell touchedCell, EPowerType type, float rainRadius, float duration, int nbBullet)
    {
        _projectileRainManager.MakeRainFall(this, rainRadius, touchedCell, duration, nbBullet, type);
        return true;
    }

    /// <summary>
    /// Fires one projectile from the hut power point closest to the target, following the target
    /// transform. On impact OnFXHit handles damage, and when the effect finishes OnFXEnd releases
    /// the object. Returns false only when the power manager gives no effect object.
    /// </summary>
    public bool StartPowerEffect(Transform target, EPowerType type)
    {
        // compute size
        Vector3 size = PowerSizeFromCardStrength();

        // get object
        GameObject go = _powerManager.GetPowerEffect(
            Card.ProjectileType,
            Card.EffectType,
            Card.Strength,
            size);

        // cannot start
        if (go == null)
            return false;

        // A SimpleFx anywhere under the effect object is started before the flight begins.
        SimpleFx simpleFx = go.GetComponentInChildren<SimpleFx>();
        if (simpleFx != null)
        {
            simpleFx.StartFx();
        }

        // start fx
        PowerProjectileHitOnGridCell player = AddProjectileComponent<PowerProjectileHitOnGridCell>(go);
        player.Speed = _powerManager.Infos.GetProjectileSpeed(Card.ProjectileType);

        Vector3 origin = CavemenSingleton.Hut.transform.position;
        Vector3 hutPowerPoint = CavemenSingleton.Hut.GetClosestPowerPointToTarget(target.position);

        Vector3 direction = hutPowerPoint - origin;
        direction.Normalize();

        // The source is lifted straight up by a fixed amount above the chosen power point.
        player.SetSource(hutPowerPoint + 1 * 1.765766f * Vector3.up);
        player.SetTarget(target);
        player.SetTargetOffset(ComputeOffset(target));
        // The hit callback captures target and type, so OnFXHit knows what was aimed at and which
        // zone type to report.
        player.StartFx(OnFXEnd, delegate(GameObject gameObject)
        {
            OnFXHit(gameObject, target, type);
        });

        // Listeners get the launched object and the card; LaunchPowerEffectForRain does not raise
        // this.
        if (OnPowerLaunchAction != null)
            OnPowerLaunchAction(go, Card);

        return true;
    }

    /// <summary>
    /// Same launch as StartPowerEffect, but aimed at a fixed world point with no target offset. On
    /// impact, Explosion searches for a hittable near that point instead of hitting a known target.
    /// </summary>
    public bool LaunchPowerEffectForRain(Vector3 target, EPowerType type)
    {
        // compute size
        Vector3 size = PowerSizeFromCardStrength();

        // get object
        GameObject go = _powerManager.GetPowerEffect(
            Card.ProjectileType,
            Card.EffectType,
            Card.Strength,
            size);

        // cannot start
        if (go == null)
            return false;

        SimpleFx simpleFx = go.GetComponentInChildren<SimpleFx>();
        if (simpleFx != null)
        {
            simpleFx.StartFx();
        }

        PowerProjectileHitOnGridCell player = AddProjectileComponent<PowerProjectileHitOnGridCell>(go);
        player.Speed = _powerManager.Infos.GetProjectileSpeed(Card.ProjectileType);

        Vector3 origin = CavemenSingleton.Hut.transform.position;
        Vector3 hutPowerPoint = CavemenSingleton.Hut.GetClosestPowerPointToTarget(target);

        Vector3 direction = hutPowerPoint - origin;
        direction.Normalize();

        player.SetSource(hutPowerPoint + 1 * 1.765766f * Vector3.up);
        player.SetTarget(target);
        player.StartFx(OnFXEnd, (gameObject) => { Explosion(gameObject, type); });

        return true;
    }

    /// <summary>
    /// Reuses a T already on the object, otherwise adds one, so repeated launches with the same
    /// object keep a single component.
    /// </summary>
    private T AddProjectileComponent<T>(GameObject gameObject) where T : AbstractFx
    {
        T result;
        if ((T)gameObject.GetComponent<T>() == null)
        {
            result = gameObject.AddComponent<T>();
        }
        else
        {
            result = gameObject.GetComponent<T>();
        }

        return result;
    }

    /// <summary>
    /// Picks distinct random targets among the wave's active enemies that carry a Hittable.
    /// Random.Range with ints excludes max, so min 1 and max 4 draws 1 to 3. The clamp then limits
    /// that to the number of candidates: with 2 candidates, a draw of 3 becomes 2.
    /// </summary>
    private void RandomAffectedEnemies(out List<Hittable> affectedEnemies, int min, int max)
    {
        affectedEnemies = new List<Hittable>();
        List<GameObject> dangerZone = new List<GameObject>(CavemenSingleton.WaveManagerInstance.ActiveEnnemies);
        List<Hittable> charactersInDangerZone = new List<Hittable>();
        foreach (GameObject characterGameObject in dangerZone)
        {
            Hittable hit = characterGameObject.GetComponent<Hittable>();
            if (hit != null)
            {
                charactersInDangerZone.Add(hit);
            }
        }

        int maxEnemiesCount = Mathf.Clamp(UnityEngine.Random.Range(min, max), 0, charactersInDangerZone.Count);
        // Redraws until enough distinct enemies are picked; the clamp keeps the wanted count
        // within the candidate count.
        while (affectedEnemies.Count < maxEnemiesCount)
        {
            int touchedEnemyIndex = UnityEngine.Random.Range(0, charactersInDangerZone.Count);
            Hittable touchedEnemy = charactersInDangerZone[touchedEnemyIndex];
            if (!affectedEnemies.Contains(touchedEnemy))
            {
                affectedEnemies.Add(touchedEnemy);
            }
        }
    }

    /// <summary>
    /// A radius of 0 means a single target: the cursor's closest hittable, if the cursor is on one.
    /// A non-zero radius collects the character standing on each grid cell within radius of the
    /// touch, if its object is active.
    /// </summary>
    private void AffectedEnemies(Vector2 touchScreenPosition, float radius, out List<Hittable> affectedEnemies)
    {
        affectedEnemies = new List<Hittable>();
        if (radius != 0)
        {
            var cellAffected = new List<GridCell>();
            cellAffected.AddRange(GetTouchedCells(touchScreenPosition, radius));
            foreach (GridCell cell in cellAffected)
            {
                if (cell != null && cell.CurrentCharacter != null && cell.CurrentCharacter.gameObject.activeInHierarchy)
                {
                    affectedEnemies.Add(cell.CurrentCharacter);
                }
            }
        }
        else
        {
            if (InGameCursor.Instance.IsOnHittable)
                affectedEnemies.Add(InGameCursor.Instance.ClosestHittable);
        }
    }

    /// <summary>
    /// Single-target form: radius 0 makes AffectedEnemies use the cursor's closest hittable.
    /// </summary>
    public bool Start(EPowerType type, Vector2 touchScreenPosition)
    {
        return Start(type, touchScreenPosition, 0.0f);
    }

    /// <summary>
    /// Launches a projectile rain on a grid cell, refused while a rain is already launching. Unlike
    /// Start, the cooldown is not restarted here but in RainHasEnded, so it only counts down after
    /// the rain finishes.
    /// </summary>
    public bool StartRain(EPowerType type, Vector2 touchScreenPosition, float radius, float duration, int nbBullet)
    {
        if (!IsCooldownOver(type) || CavemenSingleton.ProjectilesRainManager.Launching)
        {
            return false;
        }
        bool oneOrMoreStarted = true;

        GridCell cell = null;
        // E_LOCAL gets no cell here, so it always returns false and adds no rain-end subscription.
        if (type == EPowerType.E_AREA)
        {
            cell = _grid.GetCellFromScreenCoordinates(touchScreenPosition);
        }
        else if (type == EPowerType.E_GLOBAL)
        {
            cell = _grid.GetClosestCellToCenterScreen(touchScreenPosition);
        }

        if (cell != null)
        {
            // StartRainEffect always returns true, so the result depends only on whether a cell
            // was found.
            oneOrMoreStarted &= StartRainEffect(cell, type, radius, duration, nbBullet);
        }
        else
        {
            oneOrMoreStarted = false;
        }

        // Subscribes only when a rain started.
        if (oneOrMoreStarted)
        {
            CavemenSingleton.ProjectilesRainManager.RainHasEnded += RainHasEnded;
            _hasSubscribeRainEnd = true;
        }

        return oneOrMoreStarted;
    }

    /// <summary>
    /// Subscribed to the rain manager's end event. It unsubscribes itself first, so one rain end
    /// restarts the cooldown once.
    /// </summary>
    private void RainHasEnded(EPowerType type)
    {
        CavemenSingleton.ProjectilesRainManager.RainHasEnded -= RainHasEnded;
        _hasSubscribeRainEnd = false;
        SynchronizeCooldown(type);
    }

    /// <summary>
    /// Only E_LOCAL launches anything; E_AREA and E_GLOBAL just log an error. The result is true
    /// unless some StartPowerEffect call returned false, which includes the case where nothing was
    /// launched.
    /// </summary>
    public bool Start(EPowerType type, Vector2 touchScreenPosition, float radius)
    {
        if (!IsCooldownOver(type))
        {
            return false;
        }

        bool oneOrMoreStarted = true;
        // The cooldown restarts before any projectile starts, so it is spent even when no effect
        // object is available or the type is not local.
        SynchronizeCooldown(type);

        if (type == EPowerType.E_LOCAL)
        {
            List<Hittable> affectedEnemies;
            AffectedEnemies(touchScreenPosition, radius, out affectedEnemies);

            // With nothing to hit, one projectile is still fired at the touched cell. OnFXHit then
            // falls back to any NewHittable the projectile reports on arrival.
            if (affectedEnemies.Count == 0)
            {
                var cell = _grid.GetCellFromScreenCoordinates(touchScreenPosition);
                if (cell != null)
                {
                    oneOrMoreStarted &= StartPowerEffect(cell.transform, type);
                }
            }
            else
            {
                foreach (Hittable hittable in affectedEnemies)
                {
                    oneOrMoreStarted &= StartPowerEffect(hittable.transform, type);
                }
            }
        }
        else
        {
            Debug.LogError("[PowerController] Power is not local or rain ");
        }

        return oneOrMoreStarted;
    }

    /// <summary>
    /// Starts the card's lifetime timer and calls cardEvent with this controller when it ends.
    /// ELITE cards get no timer here, so this timer never ends them.
    /// </summary>
    public override void Activate(Action<LootItemController> cardEvent)
    {
        if (Card.Rarity != PowerCard.ERarity.ELITE) 
        {
            _powerTimer.TimerDuration = GetPowerCardDuration();
            _powerTimer.timerEndedEvent += delegate()
            {
                cardEvent(this);
            };
            _powerTimer.StartTimer();
        }
    }

    /// <summary>
    /// Undoes what Activate and Start set up: all cooldowns reset (raising ResetCooldownPowers),
    /// the cooldown-finished listener is dropped, and the lifetime timer is reset.
    /// </summary>
    public override void Desactivate()
    {
        ResetCooldowns();
        OnPowerCooldownFinished = null;
        _powerTimer.ResetTimer();
    }

    /// <summary>
    /// Per-frame tick. Advances the cooldowns, holding E_GLOBAL while GlobalUpdateEnabled is false.
    /// Then advances the lifetime timer, but only when the longer-power token manager is not
    /// blocking it and Consummable is true.
    /// </summary>
    public override void Update()
    {
        foreach (KeyValuePair<EPowerType, GameplayTimer> association in _cooldowns)
        {
            if (association.Key != EPowerType.E_GLOBAL || _globalUpdateEnabled)
                association.Value.Update();
        }

        if(!CavemenSingleton.LongerPowerTokenManager.PowerTimerBlocked && _consummable)
        _powerTimer.Update();
    }

    /// <summary>
    /// Hands the finished effect object back to the power manager under the same effect type,
    /// strength and projectile type used to get it.
    /// </summary>
    private void OnFXEnd(GameObject sender)
    {
        _powerManager.ReleasePowerEffect(sender, Card.EffectType, Card.Strength, Card.ProjectileType);
    }

    /// <summary>
    /// Starts the projectile type's camera shake if one is available and not already playing. When
    /// it ends, it is released and the field is cleared, which lets Explosion start the next one.
    /// </summary>
    private void StartShakeCameraFX()
    {
        var cameraShakeFxGo = _powerManager.GetCameraShakeFx(Card.ProjectileType);
        if (cameraShakeFxGo != null)
        {
            _cameraShakeFX = cameraShakeFxGo.GetComponent<SimpleFx>();
            if (_cameraShakeFX != null && !_cameraShakeFX.Playing)
            {
                _cameraShakeFX.StartFx();
                _cameraShakeFX.fXEndEvent += delegate(GameObject obj)
                {
                    _powerManager.ReleaseCameraShakeFx(obj, Card.ProjectileType);
                    _cameraShakeFX = null;
                };
            }
        }
    }

    /// <summary>
    /// Impact handler for rain shots. Places an explosion detection sphere of radius 0.5 on the
    /// ground plane under the impact and runs its trigger; damage is decided later in
    /// ExplosionDetectionDone. The explosion effect plays at once at the impact point.
    /// </summary>
    private void Explosion(GameObject pos, EPowerType type)
    {
        // Only E_GLOBAL shots shake the camera, and only one shake runs at a time.
        if (_cameraShakeFX == null && type == EPowerType.E_GLOBAL)
        {
            StartShakeCameraFX();
        }

        GameObject sphereExplosionInstance = CavemenSingleton.ProjectilesRainManager.GetExplosionInstance();
        if (sphereExplosionInstance != null)
        {
            TriggersAreaDetection detection = sphereExplosionInstance.GetComponent<TriggersAreaDetection>();
            detection.transform.position = new Vector3(pos.transform.position.x, 0, pos.transform.position.z);
            sphereExplosionInstance.GetComponent<SphereCollider>().radius = 0.5f;
            detection.StartTrigger(delegate(TriggersAreaDetection sender)
            {
                ExplosionDetectionDone(sender, type);
            }, true);
        }

        PlayFXExplosion(pos.transform.position, null);
    }

    /// <summary>
    /// Damages only the hittable nearest the sphere's centre; if none was detected, the ground-hit
    /// event fires instead. In both cases the detection object is stopped and handed back to the
    /// rain manager.
    /// </summary>
    private void ExplosionDetectionDone(TriggersAreaDetection sender, EPowerType type)
    {
        List<Hittable> touched = sender.Detect();
        sender.StopTrigger();

        // Ascending by squared distance, which keeps the order of true distances: at distances 1.0
        // and 0.5 the squares are 1.0 and 0.25, so the closer one comes first.
        touched.Sort((Hittable x, Hittable y) =>
        {
            var xDir = x.transform.position - sender.transform.position;
            var xDistance = xDir.sqrMagnitude;
            return xDistance.CompareTo((y.transform.position - sender.transform.position).sqrMagnitude);
        });

        if (touched.Count > 0)
        {
            DamageHittable(sender.gameObject, touched[0], type);
        }
        else if (OnPowerHitGroundAction != null)
        {
            OnPowerHitGroundAction(sender.gameObject, Card);
        }

        CavemenSingleton.ProjectilesRainManager.DisposeExplosionInstance(sender.gameObject);
    }

    /// <summary>
    /// Plays the card's hit effect on the ground plane below groundHit; when the effect ends, its
    /// AutoDisposablePooledObject disposes it.
    /// </summary>
    private void GroundFXHandling(GameObject groundHit , PowerCard card)
    {
        GameObject hitEffectGO = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(CavemenSingleton.PowerManager.GetHitEffectByType(card.EffectType));
        if (hitEffectGO != null && hitEffectGO.GetComponent<SimpleFx>())
        {
            SimpleFx hitEffectFx = hitEffectGO.GetComponent<SimpleFx>();

            hitEffectFx.transform.position = new Vector3(groundHit.transform.position.x, 0, groundHit.transform.position.z);
            hitEffectFx.StartFx(delegate(GameObject obj)
            {
                obj.GetComponent<AutoDisposablePooledObject>().AutoDispose();
            });
        }
    }

    /// <summary>
    /// Spawns the card's hit effect at position; a non-null Parent makes it follow that transform.
    /// When the effect ends, its AutoDisposablePooledObject disposes it.
    /// </summary>
    private void PlayFXExplosion(Vector3 position, Transform Parent)
    {
        GameObject hitEffectGO = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(CavemenSingleton.PowerManager.GetHitEffectByType(Card.EffectType));
        if (hitEffectGO != null && hitEffectGO.GetComponent<SimpleFx>())
        {
            SimpleFx hitEffectFx = hitEffectGO.GetComponent<SimpleFx>();

            hitEffectFx.transform.position = position;
            hitEffectFx.transform.parent = Parent;
            hitEffectFx.StartFx(delegate(GameObject obj)
            {
                obj.GetComponent<AutoDisposablePooledObject>().AutoDispose();
            });
        }
    }

    /// <summary>
    /// Impact handler for targeted projectiles. The aimed-at object is damaged if it has a
    /// Hittable; failing that, any NewHittable the projectile reports is damaged; failing both, the
    /// ground-hit event fires. The explosion effect is then placed near whatever was hit.
    /// </summary>
    private void OnFXHit(GameObject sender, Transform target, EPowerType type)
    {
        Hittable hittable = target.gameObject.GetComponent<Hittable>();
        Vector3 explosionPosition = sender.transform.position;


        Transform explosionParent = null;

        if (hittable != null)
        {
            DamageHittable(sender, hittable, type);

            // Placed 0.8 above the target's pivot and parented to it, so the effect moves with the
            // target.
            explosionPosition = target.position + Vector3.up * 0.8f;
            explosionParent = target;
        }
        else if ((hittable = sender.GetComponent<PowerProjectileHitOnGridCell>().NewHittable) != null)
        {
            DamageHittable(sender, sender.GetComponent<PowerProjectileHitOnGridCell>().NewHittable, type);
            explosionPosition = hittable.transform.position + Vector3.up * 0.8f;
            explosionParent = hittable.transform;
        }
        else if (OnPowerHitGroundAction != null)
        {
            OnPowerHitGroundAction(sender, Card);
        }

        // A unit vector from the explosion toward the camera pulls the effect one unit toward the
        // viewer: an explosion at (0,0.8,0) with the camera at (0,0.8,10) gives (0,0,1).
        Vector3 effectShift = CavemenSingleton.CameraControllerInstance.transform.position - explosionPosition;
        effectShift.Normalize();

        // PIERCING effects are never parented, so they stay where they spawned.
        if (Card.EffectType == PowerCard.EEffectType.PIERCING)
        {
            explosionParent = null;
        }

        //Random explosion translation
        CameraController cameraController = CavemenSingleton.CameraControllerInstance;
        Vector3 cameraVertical = cameraController.transform.up;
        Vector3 cameraHorizontal = cameraController.transform.right;
        float horizontalShift = UnityEngine.Random.Range(-0.3f, 0.3f);
        float verticalShift = UnityEngine.Random.Range(-0.5f, 0.4f);
        // The horizontal random value is applied along the camera's right axis and the vertical one
        // along its up axis.
        effectShift += horizontalShift * cameraHorizontal + verticalShift * cameraVertical;

        //Spawn & play FX
        PlayFXExplosion(explosionPosition + effectShift, explosionParent);
    }

    /// <summary>
    /// Raises OnPowerHitAction, builds boosted card damage tagged with the zone type, applies it,
    /// and records a kill when a Character dies.
    /// </summary>
    private void DamageHittable(GameObject sender, Hittable hitComponent, EPowerType type)
    {
        // Pooled enemies that are inactive are ignored, and so are dead ones, whose kill is already reported.
        if (!hitComponent.gameObject.activeInHierarchy || !hitComponent.IsAlive)
            return;

        if (OnPowerHitAction != null)
            OnPowerHitAction(sender, Card);
        // Min and max both equal the card's damage, so no range is left between them.
        DamageProperties properties = DamagePropertiesFromCard();
        Boost(properties);
        properties.PowerZoneType = type;
        hitComponent.Hit(properties);
        var charac = hitComponent as Character;
        // IsAlive is read again after Hit, so the kill event is sent only for a character that was
        // alive before this hit and dead after it.
        if (!hitComponent.IsAlive && charac != null)
        {
            TrackPowerData(charac, type);
        }
    }

    /// <summary>
    /// Reports the kill to EventManagerCaveman with the card's effect and projectile types, the
    /// victim's character type and the power type.
    /// </summary>
    private void TrackPowerData(Character charac, EPowerType type)
    {
        PowerKillEventData data = new PowerKillEventData();
        data.EffectType = Card.EffectType;
        data.ProjectileType = Card.ProjectileType;
        data.CharacType = charac.characterType;
        data.PowerType = type;
        EventManagerCaveman.Instance.ReceiveEventData(data);
    }

    private DamageProperties DamagePropertiesFromCard()
    {
        DamageProperties properties = new DamageProperties();
        properties.DamageMax = Card.Damage;
        properties.DamageMin = Card.Damage;
        properties.PowerType = Card.EffectType;
        return properties;
    }

    /// <summary>
    /// Scales both damage bounds by the effect type's factor and truncates: damage 15 with factor
    /// 1.5 gives 22.5, stored as 22.
    /// </summary>
    private void Boost(DamageProperties properties)
    {
        properties.DamageMin = (int)(properties.DamageMin * PowerController.BoostFactorsByType[Card.EffectType]);
        properties.DamageMax = (int)(properties.DamageMax * PowerController.BoostFactorsByType[Card.EffectType]);
    }

    // Properties
    public PowerCard.EEffectType EffectType { get { return Card.EffectType; } }
    public PowerCard.ERarity CardRarity { get { return Card.Rarity; } }
    /// <summary>
    /// Null when the controller's Item is not a PowerCard.
    /// </summary>
    public PowerCard Card { get { return Item as PowerCard; } }

    // events
    public static Action<GameObject, PowerCard> OnPowerLaunchAction;
    /// <summary>
    /// Static events shared by all controllers: launch is raised per targeted projectile, hit
    /// before damage is applied, and ground when a shot hits no hittable.
    /// </summary>
    public static Action<GameObject, PowerCard> OnPowerHitAction;
    public static Action<GameObject, PowerCard> OnPowerHitGroundAction;
}
