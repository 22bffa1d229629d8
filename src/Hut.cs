/*
 * Drives the base that enemies attack: it reports hits, and a no-damage status every frame, to the
 * event manager and plays the feedback for hits. SpecificHit sends a damage event and starts a
 * short impact delay. When that delay ends, FeedbackImpact scales the damage energy sprite, blinks
 * the renderer red, plays the impact sound and shows a random onomatopoeia. Update, only while in
 * game, ticks those timers and advances the animations. Awake subscribes to static flow, regen and
 * attack events, which OnStartExitScene or OnDestroy removes; OnEnable and OnDisable publish the
 * instance through CavemenSingleton.Hut.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hut : Hittable
{
    private int currentState;

    [SerializeField] private Vector2 _enemyTargetBottomLeft = Vector2.zero;
    [SerializeField] private Vector2 _enemyTargetTopRight = Vector2.zero;
    public Transform __temporaryStartPoint;
    [SerializeField] private float _blinkDuration = 0.15f;
    /// <summary>
    /// Set to 0 by TriggerDamageEnergy and back to -1 by StopDamageEnergy.
    /// </summary>
    private float _damageEnergyScaleTimer = -1.0f;                                                                // Damage energy scaling timer. If -1, not scaling
    private float _damageEnergyScaleDuration = 0.5f;                                              // Duration of the scaling animation for damage energy
    private float _damageEnergyMaxScale = 1.3f;                                                    // Max scale of the damage enery

    /// <summary>
    /// True while the scene-flow and regen handlers are subscribed, so OnDestroy removes them only
    /// if the exit-scene handler has not already done so.
    /// </summary>
    private bool _registeredOnExitScene = false;

    [SerializeField]
    private List<Transform> _startingPowerDummies;
    /// <summary>
    /// World positions built from _startingPowerDummies in Awake.
    /// </summary>
    private List<Vector3> _startingPowerPoints;

    /// <summary>
    /// Restarts the scale animation from the beginning even if one is already running, and shows
    /// the sprite.
    /// </summary>
    private void TriggerDamageEnergy()
    {
        _damageEnergyScaleTimer = 0.0f;
        _damageEnergy.gameObject.SetActive(true);
    }

    private void UpdateDamageEnergy(float deltaTime)
    {
        // Example with the 0.5 s duration: at 0.25 s the ratio is 0.5, and a curve value c there
        // gives a scale of 1 + 0.3c, so a curve ending at 0 brings the sprite back to its normal
        // size.
        _damageEnergyScaleTimer += deltaTime;
        float scaleRatio01 = Mathf.Clamp01(_damageEnergyScaleTimer / _damageEnergyScaleDuration);
        float curveSample = _damageEnergyScale.Evaluate(scaleRatio01);
        float scale = Mathf.Lerp(1.0f, _damageEnergyMaxScale, curveSample);
        _damageEnergy.transform.localScale = new Vector3(scale, scale, 1.0f);

        // The timer must pass the duration strictly, so the sprite is hidden on the frame after
        // the ratio reaches 1.
        if (_damageEnergyScaleTimer > _damageEnergyScaleDuration)
        {
            StopDamageEnergy();
        }
    }

    private void StopDamageEnergy()
    {
        _damageEnergyScaleTimer = -1.0f;
        _damageEnergy.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Without this, the static events would keep calling this destroyed object.
        if (_registeredOnExitScene)
        {
            OnStartExitScene();
        }
        // A new delegate on the same method and target compares equal to the one added in Awake,
        // so this removes it.
        CharacterControllerShootAndDie.OnAttackHutAction -= new System.Action<Character.ECharacterType>(PlayAttackSound);
    }

    // Compute the points of the transforms so that they go from local to world dimension.
    private void ComputeStartingPowerPoints()
    {
        _startingPowerPoints = new List<Vector3>(_startingPowerDummies.Count);
        foreach (Transform dummy in _startingPowerDummies)
        {
            // They are placed relatively to the bunker, from which they inherit their position, plus center on the floor.
            Vector3 dummyInWorld = new Vector3(dummy.localPosition.x, 0, -dummy.localPosition.y) + transform.position;
            // A dummy at local (2, 3) on a hut at (10, 0, 5) gives (12, 0, 2): local y maps to
            // negated world z.
            _startingPowerPoints.Add(dummyInWorld);
        }
    }

    void Awake()
    {
        CavemenSingleton.InGameFlow.PauseEvent += OnPause;
        CavemenSingleton.InGameFlow.ResumeEvent += OnResume;
        CavemenSingleton.InGameFlow.InGameFlowHasChangeState += OnSwitchState;
        CavemenSingleton.MenuFlow.StartExitInGameSceneEvent += OnStartExitScene;
        _registeredOnExitScene = true;

        _blinkTimer = new GameplayTimer();
        _blinkTimer.TimerDuration = _blinkDuration;
        _blinkTimer.timerEndedEvent += OnFinishTimer;
        // Both timers are created stopped; only SpecificHit and FeedbackImpact start them.
        _blinkTimer.Stop();

        PassiveFoodRegenController.OnActivate += ShouldDisplayFeedbackPassive;
        PassiveFoodRegenController.OnDeactivate += StopFoodRegenFeedback;
        CharacterControllerShootAndDie.OnAttackHutAction += new System.Action<Character.ECharacterType>(PlayAttackSound);

        _timerImpact = new GameplayTimer();
        _timerImpact.TimerDuration = 0.2f;
        _timerImpact.timerEndedEvent += FeedbackImpact;
        _timerImpact.Stop();

        // Uses the hut's position at Awake time, so the points do not follow later moves.
        ComputeStartingPowerPoints();
    }

    void OnEnable()
    {
        // Other code reaches the hut through this single static slot. Disabling clears the slot
        // even if another hut has taken it since. Re-enabling also rebuilds the pool of free
        // onomatopoeias from the full list.
        CavemenSingleton.Hut = this;

        // Copy the list so that we don't modify the base data
        _remainingOnomatopoeiaList = new List<GameObject>(_onomatopoeiaList);
    }

    void OnDisable()
    {
        CavemenSingleton.Hut = null;
    }

    /// <summary>
    /// Removes the scene-flow and regen subscriptions, while the attack-sound handler stays until
    /// OnDestroy. It runs from the exit-scene event itself or from OnDestroy.
    /// </summary>
    private void OnStartExitScene()
    {
        CavemenSingleton.InGameFlow.PauseEvent -= OnPause;
        CavemenSingleton.InGameFlow.ResumeEvent -= OnResume;
        CavemenSingleton.InGameFlow.InGameFlowHasChangeState -= OnSwitchState;
        CavemenSingleton.MenuFlow.StartExitInGameSceneEvent -= OnStartExitScene;
        PassiveFoodRegenController.OnActivate -= ShouldDisplayFeedbackPassive;
        PassiveFoodRegenController.OnDeactivate -= StopFoodRegenFeedback;
        _registeredOnExitScene = false;
    }

    void OnSwitchState(CavemenInGameFlow.E_INGAME_STATE end)
    {
        if (end == CavemenInGameFlow.E_INGAME_STATE.DISABLED)
        {
            // Moving to the disabled state refills the life bar display.
            GetComponent<GeometryLifeController>().ResetLifeBar();
        }
    }

    public override void SpecificHit(DamageProperties info)
    {
        HutEventData ed = new HutEventData();
        ed.TookDamage = true;
        EventManagerCaveman.Instance.ReceiveEventData(ed);
        // The visual feedback waits for the 0.2 s impact timer set in Awake, which is reset and
        // restarted on each hit.
        _timerImpact.ResetTimer();
        _timerImpact.StartTimer();
        // The static event fires at once, before the delayed feedback.
        if (OnHutHasBeenHit != null)
        {
            OnHutHasBeenHit();
        }
    }

    [SerializeField]
    private GameObject _stars;
    SimpleFx _FxStars;
    [SerializeField]
    private Transform _starsTransform;

    private void DisplayStars()
    {
        // The FX manager may return null, in which case no stars show; otherwise the instance
        // disposes of itself through its pool component when its effect ends.
        GameObject tmp = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_stars);
        if (tmp != null)
        {
            _FxStars = tmp.GetComponent<SimpleFx>();
            _FxStars.transform.position = _starsTransform.position;
            _FxStars.StartFx((fx) => fx.GetComponent<AutoDisposablePooledObject>().AutoDispose());
        }
    }

    void FeedbackImpact()
    {
        // Bunker's life bar
        TriggerDamageEnergy();

        // Bunker's blink
        _curRenderer.material.color = Color.red;
        // The red tint lasts _blinkDuration; OnFinishTimer flags the end and Update sets the color
        // back to white.
        _blinkTimer.ResetTimer();
        _blinkTimer.StartTimer();

        if (_soundImpact != null)
        {
            _soundImpact.StartFx();
        }
        PlayAnOnomatopoeia();

        // Stopping the impact timer keeps Update from ticking it until the next hit.
        _timerImpact.Stop();
    }

    [SerializeField]
    private SimpleFx _foodRegenFeedback;
    [SerializeField]
    private SimpleFx _soundImpact;
    GameplayTimer _timerImpact;

    /*** Onomatopoeia ***/
    [SerializeField]                                                                               // Each onomatopoeia
    private List<GameObject> _onomatopoeiaList;
    private List<GameObject> _remainingOnomatopoeiaList;                                                          // Onomatopoeias that are not currently playing

    public AnimationCurve OnomatopoeiaScaleCurve { get { return _onomatopoeiaScaleCurve; } }
    [SerializeField]
    private AnimationCurve _onomatopoeiaScaleCurve = new AnimationCurve();                                        // "Scale" interpolation of the onomatopoeia
    [SerializeField]
    private float _scaleDuration = 0.3f;                                                          // Time taking the onomatopoeia to be at full size
    [SerializeField]
    private float _idleDuration = 0.3f;                                                           // Time for which, the onomatopoeia will idle once at full size

    private List<OnomatopoeiaEffect> _runningOnomatopoeia = new List<OnomatopoeiaEffect>();                                      // Currently running onomatopoeia

    /// <summary>
    /// Animation state for one sprite: Timer counts time within the current State and goes back to
    /// 0 when scaling turns to idle.
    /// </summary>
    private class OnomatopoeiaEffect
    {
        public enum OnomatopoeiaState
        {
            Scaling,                                                                              // The onomatopoeia is scaling to become full size
            Idle,                                                                                 // The onomatopoeia is waiting for a moment before disappearing
        }

        public OnomatopoeiaEffect(GameObject sprite)
        {
            State = OnomatopoeiaState.Scaling;
            Timer = 0.0f;
            Sprite = sprite;
        }

        public OnomatopoeiaState State { get; set; }

        public float Timer { get; set; }

        public GameObject Sprite { get; set; }
    }

    [SerializeField]
    private UISprite _damageEnergy;                                                             // Sprite going back to its original scale after taking hit from an enemy
    [SerializeField]
    private AnimationCurve _damageEnergyScale;                                                                    // Animation curve going from 0 to 1

    [SerializeField]
    private MeshRenderer _curRenderer;
    bool _blinkFinished = false;
    GameplayTimer _blinkTimer;
    /// <summary>
    /// Number of started regen feedbacks not yet stopped; the effect plays while this is above
    /// zero.
    /// </summary>
    int _foodRegenPassiveCount;
    /// <summary>
    /// Passive regen activations received but not yet turned into feedback; Update releases them
    /// once the card effect HUD is enabled.
    /// </summary>
    int _heldFeedbackPassiveCount = 0;

    [SerializeField]
    private SimpleFx _humanMeleeAttack;
    [SerializeField]
    private SimpleFx _femaleMeleeAttack;
    [SerializeField]
    private SimpleFx _tigerMeleeAttack;
    [SerializeField]
    private SimpleFx _triceratopsMeleeAttack;
    [SerializeField]
    private SimpleFx _mammothMeleeAttack;
    [SerializeField]
    private SimpleFx _tRexMeleeAttack;

    /// <summary>
    /// Raised by SpecificHit on every hit.
    /// </summary>
    public static event System.Action OnHutHasBeenHit;
    private void PlayAnOnomatopoeia()
    {
        // No onomatopoeia setup, or all of them still playing, we don't try playing
        if (_onomatopoeiaList.Count == 0 || _remainingOnomatopoeiaList.Count == 0)
        {
            return;
        }

        // The chosen sprite leaves the free list while it plays, so the same sprite never shows
        // twice at once; the int overload of Random.Range excludes the upper bound, so every index
        // is valid.
        int randomIndex = UnityEngine.Random.Range(0, _remainingOnomatopoeiaList.Count);
        GameObject sprite = _remainingOnomatopoeiaList[randomIndex];                            // An onomatopoeia from the remaining list

        _remainingOnomatopoeiaList.RemoveAt(randomIndex);
        sprite.gameObject.SetActive(true);

        Vector3 newPosition = GetRandomHitPosition();
        // Placed 2 units up and 0.5 along world z from a random point of the enemy target area.
        sprite.transform.position = newPosition + new Vector3(0.0f, 2.0f, 0.5f);

        OnomatopoeiaEffect effect = new OnomatopoeiaEffect(sprite);                             // Create the data class associated so we can update it's scale

        _runningOnomatopoeia.Add(effect);                                                       // Add to the running list so it can be scaled
    }

    private void UpdateOnomatopoeiaList()
    {
        int i = 0;
        // The index advances only when nothing is removed, because RemoveAt shifts the next effect
        // into slot i.
        while (i < _runningOnomatopoeia.Count)
        {
            OnomatopoeiaEffect effect = _runningOnomatopoeia[i];
            bool stop = UpdateOnomatopoeia(effect);                                             // Update the scale of the sprite

            if (stop)
            {
                _runningOnomatopoeia.RemoveAt(i);                                               // Remove the onomatopoeia from the running list
                _remainingOnomatopoeiaList.Add(effect.Sprite);                                  // Add it back to the remaining list
                // Hidden sprites can be picked again by PlayAnOnomatopoeia.
                effect.Sprite.gameObject.SetActive(false);
            }
            else
            {
                ++i;
            }
        }
    }

    private bool UpdateOnomatopoeia(OnomatopoeiaEffect effect)
    {
        // Example with both durations at 0.3 s: at 0.15 s the curve is sampled at 0.5. The first
        // frame past 0.3 s sets the scale to 1 and switches to idle with the timer at 0. The
        // sprite ends once 0.3 s of idle have passed, about 0.6 s in all.
        effect.Timer += Time.deltaTime;

        if (effect.State == OnomatopoeiaEffect.OnomatopoeiaState.Scaling)
        {
            float scaleRatio01 = effect.Timer / _scaleDuration;                                 // Timer to ratio
            bool crossover = scaleRatio01 > 1.0f;                                               // Check if we need to have an idle phase
            scaleRatio01 = Mathf.Clamp01(scaleRatio01);

            float scale = _onomatopoeiaScaleCurve.Evaluate(scaleRatio01);
            Vector3 newScale = new Vector3(scale, scale, 1.0f);

            if (crossover)
            {
                newScale = Vector3.one;                                                         // Once we reach idle, the sprite should have a scale of 1.0f
                effect.State = OnomatopoeiaEffect.OnomatopoeiaState.Idle;
                effect.Timer = 0.0f;                                                            // The idle phase lasts its own duration
            }

            effect.Sprite.transform.localScale = newScale;

            return false;                                                                       // Same effect should remain
        }
        else
        {
            return effect.Timer >= _idleDuration;                                               // Once the timer has reach idle, the onomatopoeia should stop.
        }
    }

    void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame) return;
        // A no-damage event goes out every in-game frame, alongside the damage events that
        // SpecificHit sends.
        HutEventData ed = new HutEventData();
        ed.TookDamage = false;
        EventManagerCaveman.Instance.ReceiveEventData(ed);

        // Timers are ticked only while running; a finished blink shows on the next frame through
        // _blinkFinished.
        if (_blinkTimer.inTimer)
        {
            _blinkTimer.Update();
        }

        if (_blinkFinished)
        {
            _curRenderer.material.color = Color.white;
            _blinkFinished = false;
        }

        if (_timerImpact.inTimer)
        {
            _timerImpact.Update();
        }
        // Passive regen activations are held until the card effect HUD exists and is enabled, and
        // only then is the feedback started, once for each.
        while (_heldFeedbackPassiveCount > 0 && CavemenSingleton.HUDInGameCardEffectManager != null && CavemenSingleton.HUDInGameCardEffectManager.enabled)
        {
            _heldFeedbackPassiveCount--;
            StartFoodRegenFeedback();
        }

        // Advances only while a damage energy animation runs.
        if (_damageEnergyScaleTimer != -1.0f)
        {
            UpdateDamageEnergy(Time.deltaTime);
        }

        UpdateOnomatopoeiaList();
    }
    public override void SpecificDeath(DamageProperties info)
    {
    }

    public override void SpecificResurrect()
    {
    }

    /// <summary>
    /// Crate rewards of any other type are ignored.
    /// </summary>
    private void HealBunker(Crate sender, CratePattern.ERewardType eRewardType, int amount)
    {
        if (eRewardType == CratePattern.ERewardType.REWARD_TYPE_HEALTH)
        {
            Heal(amount);
        }
    }

    public Vector3 GetStartPoint()
    {
        // Requires __temporaryStartPoint to be assigned in the scene.
        return __temporaryStartPoint.position;
    }

    public Vector3 GetRandomHitPosition()
    {
        // Picks a random point in the rectangle between the two serialized corners, in the hut's
        // right/up plane; with both corners at zero, every hit lands on the hut's position.
        Vector2 localCoords = new Vector2(Random.Range(_enemyTargetTopRight.x, _enemyTargetBottomLeft.x), Random.Range(_enemyTargetTopRight.y, _enemyTargetBottomLeft.y));
        Vector3 worldCoords = FromRightUpPlanToWorld(localCoords);

        return worldCoords;
    }

    private Vector3 FromRightUpPlanToWorld(Vector2 position)
    {
        // Example: (1, 2) on a hut at (5, 0, 0) with unrotated axes gives (6, 2, 0).
        Vector3 worldCoord = position.x * transform.right + position.y * transform.up + transform.position;

        return worldCoord;
    }

    /// <summary>
    /// Outlines the enemy target rectangle in the editor, using the same plane as
    /// GetRandomHitPosition.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Vector3 topRight = FromRightUpPlanToWorld(_enemyTargetTopRight);
        Vector3 bottomLeft = FromRightUpPlanToWorld(_enemyTargetBottomLeft);

        Vector2 bottomRight = new Vector2(_enemyTargetTopRight.x, _enemyTargetBottomLeft.y);
        Vector2 topLeft = new Vector2(_enemyTargetBottomLeft.x, _enemyTargetTopRight.y);

        Vector3 bottomRightW = FromRightUpPlanToWorld(bottomRight);
        Vector3 topLeftW = FromRightUpPlanToWorld(topLeft);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(bottomLeft, topLeftW);
        Gizmos.DrawLine(topLeftW, topRight);
        Gizmos.DrawLine(topRight, bottomRightW);
        Gizmos.DrawLine(bottomRightW, bottomLeft);
    }

    public void PlayFireFX()
    {
    }

    public void OnPause()
    {
        // Only active child particle systems are found, so inactive ones keep their speed.
        Component[] particles = gameObject.GetComponentsInChildren(typeof(ParticleSystem), false);

        foreach (ParticleSystem part in particles)
        {
            part.playbackSpeed = 0;

        }
    }

    public void OnResume()
    {
        Component[] particles = gameObject.GetComponentsInChildren(typeof(ParticleSystem), false);

        foreach (ParticleSystem part in particles)
        {

            part.playbackSpeed = 1;
        }
    }

    void OnFinishTimer()
    {
        _blinkFinished = true;
        _blinkTimer.Stop();
    }

    private void ShouldDisplayFeedbackPassive()
    {
        _heldFeedbackPassiveCount++;
    }

    /// <summary>
    /// The effect starts only for the first active regen; further activations only raise the count.
    /// </summary>
    private void StartFoodRegenFeedback()
    {
        if (_foodRegenPassiveCount == 0 && _foodRegenFeedback != null)
        {
            _foodRegenFeedback.StartFx();
        }
        _foodRegenPassiveCount++;
    }

    void StopFoodRegenFeedback()
    {
        // A deactivation whose activation is still held only cancels it.
        if (_heldFeedbackPassiveCount > 0)
        {
            _heldFeedbackPassiveCount--;
            return;
        }
        // The effect stops only when the last started regen ends; e.g. two activations then one
        // deactivation keep it playing.
        _foodRegenPassiveCount--;
        if (_foodRegenPassiveCount == 0 && _foodRegenFeedback != null)
        {
            _foodRegenFeedback.StopFx();
            _foodRegenFeedback.StopImmediate();
        }
    }

    void PlayAttackSound(Character.ECharacterType characType)
    {
    }
    
    public Vector3 GetClosestPowerPointToTarget(Vector3 target)
    {
        // Ignores target and returns the hut position moved 0.1 along world z.
        return transform.position - new Vector3(0,0, -0.1f);
    }
  
};
