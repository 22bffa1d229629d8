/*
 * Drives a two-layer health bar for a Hittable. The code subscribes to the Hittable's hit-point
 * change event and scales the front bar at once to current over max HP. A second bar, when it has
 * a renderer, then drains toward the new value at a fixed rate each frame in Update. Start, or
 * ChangeHittable, subscribes through Initialize, and Clean unsubscribes when the target is swapped
 * or the component is destroyed. ResetLifeBar fills both bars from the target's maxHitPoint.
 */
using UnityEngine;

public class GeometryLifeController : MonoBehaviour
{
    // ----------------- public vars --------------------------------
    public Hittable _hittableObject;
    public GameObject _lifeBar;
    public Renderer _hpBarRenderer, _degatsBarRenderer;
    public Transform _hpBarTransform, _degatsBarTransform;
    public bool _disableLifeBarWhenNoHp = true;
    /// <summary>
    /// Rate, in hit points per second, at which the trailing bar falls toward the current HP.
    /// </summary>
    public float _damageSpeed = 50f;

    // ----------------- priv vars -----------------------------------
    private int _currentHp, _maxHp;
    /// <summary>
    /// A float so it can drop by a fractional amount each frame, unlike the integer HP values.
    /// </summary>
    private float _prevHp;
    private bool _degatsBarEffect;

    // ----------------- priv methods ----------------------------------
    private float _ratioHp
    {
        get
        {
            // Both operands are cast, so 30 HP of 100 gives 0.3 instead of integer division's 0.
            return (float)_currentHp / (float)_maxHp;
        }
    }
    private float _prevRatioHp
    {
        get
        {
            return _prevHp / _maxHp;
        }
    }

    bool initialized = false;

    // ----------------- life cycle --------------------------------

    void Start()
    {
        // Skipped when ChangeHittable already subscribed before Start, so the handler is not
        // attached twice.
        if (!initialized)
        {
            Initialize();
        }
        ResetLifeBar();
    }

    public void ChangeHittable(Hittable newHittable)
    {
        if (initialized)
        {
            // Detaches the handler from the old target before it is replaced.
            Clean();
        }

        _hittableObject = newHittable;

        Initialize();
    }

    private void Initialize()
    {
        if (null != _hittableObject)
        {
            _hittableObject.HitPointHasChanged += OnHitPointChanged;
        }
        initialized = true;
    }

    private void Clean()
    {
        if (null != _hittableObject)
        {
            _hittableObject.HitPointHasChanged -= OnHitPointChanged;
        }
        initialized = false;
    }

    void OnDestroy()
    {
        Clean();
    }

    // ------------------- loops ----------------------------------
    void Update()
    {
        if (_degatsBarRenderer != null && _degatsBarEffect)
        {
            //moving the damage bar if needed
            _prevHp -= _damageSpeed * Time.deltaTime;

            // Clamps so the trailing bar never goes below the front bar, and ends the animation.
            // After a heal, the trailing value starts below the current HP, so this snaps it up on
            // the first frame.
            if (_prevHp <= _currentHp)
            {
                _prevHp = _currentHp;
                _degatsBarEffect = false;
            }

            UpdateDegatsBar();
        }
    }

    // -------------- response functions ----------------------------

    void OnHitPointChanged(Hittable obj)
    {
        //only update prevBar if it is not actually animating
        if (!_degatsBarEffect)
        {
            // When idle, the trailing bar starts from the value shown before this change.
            // Mid-animation it keeps falling from where it is, so quick successive hits extend one
            // drain.
            _prevHp = _currentHp;
        }

        _currentHp = _hittableObject.hitPointProperties.hitPoint;
        _maxHp = _hittableObject.hitPointProperties.maxHitPoint;

        UpdateLifeBar();

        //if bar animation
        if (_degatsBarRenderer != null)
        {
            _degatsBarEffect = true;
        }
    }

    void UpdateLifeBar()
    {
        SetLifeRatio(_hpBarRenderer, _hpBarTransform, _ratioHp);
    }

    void UpdateDegatsBar()
    {
        SetLifeRatio(_degatsBarRenderer, _degatsBarTransform, _prevRatioHp);
    }

    void SetLifeRatio(Renderer rend, Transform scalableTransform, float ratio)
    {
        // A zero ratio is replaced by a tiny value, so the transform scale and texture tiling
        // never become exactly zero.
        if (ratio == 0)
        {
            ratio = 1E-05f;
        }

        scalableTransform.localScale = new Vector3(ratio, 1, 1);
        // The texture tiling follows the bar width, so a bar scaled to 0.4 shows 0.4 of its
        // texture instead of squeezing the whole texture.
        rend.material.SetTextureScale("_MainTex", new Vector2(ratio, 1));
    }

    void DisableLifeBar(GameObject character, Character.ECharacterEventType eEvent)
    {
        // Hides the whole bar object only for these two character events and ignores every other
        // event.
        if (eEvent == Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED
            ||
            eEvent == Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END)
        {
            _lifeBar.SetActive(false);
        }
    }

    /// <summary>
    /// Fills both bars to max HP (the damage bar only where there is one). Requires
    /// _hittableObject to be set, or it throws.
    /// </summary>
    public void ResetLifeBar()
    {
        _maxHp = _hittableObject.hitPointProperties.maxHitPoint;
        _currentHp = _maxHp;
        _prevHp = _maxHp;
        // UpdateDegatsBar reads the renderer's material, so it is only called when that renderer
        // exists.
        if (_degatsBarRenderer != null)
        {
            UpdateDegatsBar();
        }
        UpdateLifeBar();
    }
}
