/*
 * Plays a piercing hit on a character. The first material of its renderer is swapped for a
 * per-character copy of an effect material whose _EffectFactor ramps up, holds and ramps down, and
 * a pooled one-shot FX is spawned at the character. Update walks the states FadeIn, EffectMax and
 * FadeOut and restarts the timer at each change. EndEffect puts the original material back and
 * returns to Idle, and Stop ends a running effect at once.
 */
using UnityEngine;

public class CharacterPiercingHitFeedback : AbstractCharacterHitFeedback
{
    private enum PiercingHitFeedbackState
    {
        Idle,
        FadeIn,
        EffectMax,
        FadeOut
    }

    [SerializeField]
    private GameObject _hitSimpleFx;

    [SerializeField]
    private MeshRenderer _characterRenderer;
    private Material _characterMaterial;

    [SerializeField]
    private Material _effectMaterialPrefab;
    private Material _effectMaterial;

    [SerializeField]
    private float _fadeInDuration           = 0.1f;
    [SerializeField]
    private float _maxEffectDuration        = 0.3f;
    [SerializeField]
    private float _fadeOutDuration          = 0.4f;

    private PiercingHitFeedbackState _currentState = PiercingHitFeedbackState.Idle;
    private float _effectTimer = 0;

    private void ChangeCharacterMaterial( Material mat)
    {
        if( _characterRenderer != null &&  mat != null)
        {
            // Renderer.materials hands back a copy of the array, so the changed array must be
            // assigned back for the swap to take effect.
            Material[] sharedMaterials          = _characterRenderer.materials;
            sharedMaterials[ 0]                 = mat;
            _characterRenderer.materials        = sharedMaterials;
        }
    }

    private void SetEffect( float effectFactor)
    {
        if( _effectMaterial == null ) { return;}

        // Lerp clamps its factor, so values outside 0 to 1 are held at the ends.
        float tresholdValue = Mathf.Lerp( 0, 1, effectFactor);
        _effectMaterial.SetFloat( "_EffectFactor", tresholdValue);
    }

	void Awake()
	{
		// A copy per character lets each one fade on its own without touching the shared asset.
		_effectMaterial = new Material( _effectMaterialPrefab);
	}

	void OnDestroy()
	{
		// The instance made in Awake is this character's own, released with it.
		Destroy( _effectMaterial);
	}

    void Start()
    {
        if( _characterRenderer != null )
        {
            // The original material is kept here, before any Hit swaps it out, so EndEffect can
            // restore it.
            _characterMaterial  = _characterRenderer.materials[ 0];
        }
        else
        {
            Debug.LogWarning( "CharacterIceHitFeedback: no ice cover set for the feedback.");
        }
    }

    /// <summary>
    /// A new hit restarts from the fade-in with the factor at 0, even in the middle of an effect.
    /// </summary>
    public override void Hit()
    {
        _effectTimer            = 0;
        _currentState           = PiercingHitFeedbackState.FadeIn;
        ChangeCharacterMaterial( _effectMaterial);
        SetEffect( 0);

        GameObject hitSimpleFxInstance = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab( _hitSimpleFx);
        if( hitSimpleFxInstance != null )
        {
            hitSimpleFxInstance.transform.localPosition = transform.localPosition;
			// The callback hands the FX back to its pool once it has finished.
			hitSimpleFxInstance.GetComponent< SimpleFx>().StartFx((fx) => 
			{
				fx.GetComponent< AutoDisposablePooledObject>().AutoDispose();
			});
        }
    }

    public override void Stop()
    {
        if( _currentState != PiercingHitFeedbackState.Idle )
        {
            EndEffect();
        }
    }

    private void EndEffect()
    {
        _currentState            = PiercingHitFeedbackState.Idle;
        ChangeCharacterMaterial( _characterMaterial);
    }

	private void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame)
        {
            return;
        }
        // The timer also grows while Idle; each state change resets it before it is used.
        _effectTimer += Time.deltaTime;

        bool hasSwitchState     = false;
        switch( _currentState )
        {
            case PiercingHitFeedbackState.FadeIn:
            {
                hasSwitchState  = UpdateFade( true, _fadeInDuration);
            
                if( hasSwitchState )
                {
                    _currentState   = PiercingHitFeedbackState.EffectMax;
                    _effectTimer    = 0;
                }
                break;
            }
            case PiercingHitFeedbackState.FadeOut:
            {
                hasSwitchState  = UpdateFade( false, _fadeOutDuration);
                if( hasSwitchState )
                {
                    EndEffect();
                }
                break;
            }
            case PiercingHitFeedbackState.EffectMax:
            {
                // Strictly greater here, where the fades use greater or equal: with 0.3 s, the
                // hold ends on the first frame past 0.3 s.
                bool isEffectFinish     = _effectTimer > _maxEffectDuration;
                if( isEffectFinish )
                {
                    _currentState       = PiercingHitFeedbackState.FadeOut;
                    _effectTimer        = 0;
                }
                break;
            }
        }
	}

    /// <summary>
    /// Reports true once the timer reaches the duration, and then sets the factor to 1. Otherwise
    /// the fade-in factor is the timer over the duration and the fade-out factor is its complement:
    /// with 0.4 s, at 0.1 s the fade-out factor is 0.75.
    /// </summary>
    private bool UpdateFade( bool fadeIn, float duration)
    {
        bool isEffectFinish     = _effectTimer >= duration;
        if( isEffectFinish )
        {
            SetEffect( 1);
            return true;
        }
        else
        {
            float effectFactor  = _effectTimer / duration;
            effectFactor        = fadeIn ? effectFactor : 1 - effectFactor;
            SetEffect( effectFactor);
            return false;
        }
    }

}
