/*
 * Plays a power-based death effect on a character. Enabling calls StartEffect with EffectType,
 * which reports death, swaps in a death material and tints it by power type. Update then runs two
 * timed phases: an effect phase driving the material's effect factor along a curve, and a fade-out
 * phase driving its opacity. At the end the original material is restored and the final death
 * event fires. A character without a renderer skips the phases and fires the final death event
 * straight away.
 */
using UnityEngine;

public class CharacterDeathEffect : AbstractCharacterController
{
    [SerializeField]
    private Material        _deathEffectMaterial        = null;
    [SerializeField]
    private float           _effectDuration             = 1.0f;
    [SerializeField]
    private float           _fadeOutDuration            = 0.5f;

    [SerializeField]
    private AnimationCurve  _effectCurve                = null;
    [SerializeField]
    private AnimationCurve  _fadeOutCurve               = null;

    [SerializeField]
    private Color           _gravityColor               = Color.white;
    [SerializeField]
    private Color           _corrosiveColor             = Color.white;
    [SerializeField]
    private Color           _explosiveColor             = Color.white;

    /// <summary>
    /// Material captured at awake time, put back by Reset.
    /// </summary>
    private Material        _defaultCharacterMaterial   = null;

    /// <summary>
    /// Scale for the effect curve: a curve value of 1 gives an effect factor of 0.4.
    /// </summary>
    [SerializeField]
    private float           _effectOpacityMax           = 0.4f;

    /// <summary>
    /// Idle does nothing in Update; Effect and FadeOut each run for their own duration in turn.
    /// </summary>
    enum State
    {
        Idle    = 0,
        Effect  = 1,
        FadeOut = 2
    }

    private State           _currentState               = State.Idle;
    private float           _timer                      = 0.0f;

    private void Initialize()
    {
        if(Character != null && Character.EnnemyRenderer != null)
        {
            _defaultCharacterMaterial = Character.EnnemyRenderer.material;
        }
    }

    protected override void SpecificAwake()
    {
        Initialize();
    }

    private void ChangeMaterial()
    {
        if(Character == null || Character.EnnemyRenderer == null)
            return;

        Character.EnnemyRenderer.material = _deathEffectMaterial;
    }

    private void ResetMaterial()
    {
        if(Character == null || Character.EnnemyRenderer == null)
            return;

        Character.EnnemyRenderer.material = _defaultCharacterMaterial;
    }

    public PowerCard.EEffectType EffectType
    {
        get;
        set;
    }

    void OnEnable()
    {
        StartEffect(EffectType);
    }

    public void StartEffect(PowerCard.EEffectType effectType)
    {
        if(Character == null)
            return;

        // DIED is sent before any visuals, and REALLY_DIED follows only after the fade-out.
        Character.FireCharacterEvent(global::Character.ECharacterEventType.E_CHARACTER_EVENT_DIED);

        if (Character.EnnemyRenderer == null)
        {
            Character.FireCharacterEvent(global::Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED);
            return;
        }
        ChangeMaterial();
        // The orientation is applied to the new material so the swapped material keeps the current
        // facing.
        GetComponent<CharacterOrientation>().SetCurrentOrientationToMaterial(Character.EnnemyRenderer.material);
        _currentState = State.Effect;
        _timer = 0;

        Color color = GetColorFromType(effectType);
        SetEffectColor(color);
    }

    /// <summary>
    /// FIRE gives the explosive tint, ICE the corrosive tint, and PIERCING and any other type the
    /// gravity tint.
    /// </summary>
    private Color GetColorFromType(PowerCard.EEffectType effectType)
    {
        switch(effectType)
        {
            case PowerCard.EEffectType.FIRE:
                return _explosiveColor;

            case PowerCard.EEffectType.ICE:
                return _corrosiveColor;

            case PowerCard.EEffectType.PIERCING:
                return _gravityColor;

            default:
                return _gravityColor;
        }
    }

    private void SetEffectColor(Color color)
    {
        Character.EnnemyRenderer.material.SetColor("_Color", color);
    }

    private void SetEffectTimeRatio(float effectTimeRatio)
    {
        // The curve is sampled at the clamped 0 to 1 phase ratio and scaled by _effectOpacityMax.
        float effectColorFactor = _effectCurve.Evaluate(effectTimeRatio) * _effectOpacityMax;
        Character.EnnemyRenderer.material.SetFloat("_EffectFactor", effectColorFactor);
    }

    private void SetOpacityTimeRatio(float opacityTimeRatio)
    {
        float opacity = _fadeOutCurve.Evaluate(opacityTimeRatio);
        Character.EnnemyRenderer.material.SetFloat("_Opacity", opacity);
    }

    // return true if time effect is reached
    private bool UpdateEffect(float deltaTime)
    {
        _timer += deltaTime;
        bool hasReachedTimeLimit = _timer >= _effectDuration;

        // Clamping holds the last frame at ratio 1 even when the timer overshoots the duration.
        SetEffectTimeRatio(Mathf.Clamp01(_timer / _effectDuration));

        return hasReachedTimeLimit;
    }

    // return true if time effect is reached

    private bool UpdateOpacity(float deltaTime)
    {
        _timer += deltaTime;
        bool hasReachedTimeLimit = _timer >= _fadeOutDuration;

        SetOpacityTimeRatio(Mathf.Clamp01(_timer / _fadeOutDuration));

        return hasReachedTimeLimit;
    }

    /// <summary>
    /// Returns to Idle, which stops Update from driving the shader, and restores the saved
    /// material.
    /// </summary>
    public void Reset()
    {
        _currentState = State.Idle;

        ResetMaterial();
    }

    private void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        float deltaTime = Time.deltaTime;

        switch(_currentState)
        {
            case State.Effect:
            {
                bool hasReachedTimeLimit = UpdateEffect(deltaTime);
                if(hasReachedTimeLimit)
                {
                    _currentState = State.FadeOut;
                    // The timer is shared by both phases, so it is zeroed when the fade-out
                    // starts.
                    _timer = 0;
                }
                break;
            }
            case State.FadeOut:
            {
                bool hasReachedTimeLimit = UpdateOpacity(deltaTime);
                if(hasReachedTimeLimit)
                {
                    Reset();
                    Character.FireCharacterEvent(global::Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED);
                }
                break;
            }
        }
    }

    public override void SpecificOnPause()
    {
        
    }
    
    public override void SpecificOnResume()
    {

    }
}
