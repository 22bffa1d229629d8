/*
 * Shows a frozen look on a character that has been hit. A pooled ice cover is taken from the FX
 * manager and kept on the character. Its opacity fades from _hitMaterialAlpha to zero over
 * _effectDuration, and the first material of _enemyRenderer is tinted with the power manager's
 * frozen color. Hit tears down any running effect through Stop before taking a new cover, and
 * Update drives the fade on each in-game frame. Stop gives the cover back to its pool and restores
 * the saved color, while _hasAlreadyStop lets that teardown run once per Hit.
 */
using UnityEngine;

public class CharacterIceHitFeedback : AbstractCharacterHitFeedback
{
	[SerializeField]
    private GameObject _iceCoverPrefab;
    private MeshRenderer _iceCover;
    private Material _rendererMaterial;

    [SerializeField]
    private Renderer _enemyRenderer;
    private Material _enemyIceMaterial;
    private Color _enemyDefaultColor = Color.white;

    [SerializeField]
    private float _hitMaterialAlpha      = 0.4f;
    [SerializeField]
    private float _effectDuration        = 0.5f;

    private float _effectTimer = 0;

    private bool _inEffect                  = false;

    /// <summary>
    /// Tolerates a missing cover: it reads as disabled and writes are ignored.
    /// </summary>
    private bool CoverEnabled
    {
        get { return _iceCover == null ? false : _iceCover.enabled; }
        set { if( _iceCover != null ) { _iceCover.enabled = value; } }
    }

    private void SetEffect( float effectFactor)
    {
        if( _rendererMaterial == null ) { return;}

        // The factor runs from 0 to 1 over the effect, so opacity goes the other way: with alpha
        // 0.4, a factor of 0.5 gives 0.2 and a factor of 1 gives 0.
        float opacity = Mathf.Lerp( 0, _hitMaterialAlpha, 1 - effectFactor);
        _rendererMaterial.SetFloat( "_Opacity", opacity);
    }

    private void InitIce()
    {
        // Rearms Stop so that the effect started now can be torn down once.
        _hasAlreadyStop             = false;

        GameObject iceCoverInstance = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab( _iceCoverPrefab);
        if( iceCoverInstance != null )
        {
            NGUITools.SetActiveChildren( iceCoverInstance, true);
            _iceCover                   = iceCoverInstance.GetComponent< MeshRenderer>();
            _iceCover.transform.position= transform.position;
        }
        
        if( _iceCover != null )
        {
            // Renderer.material gives this cover its own material instance, so the opacity set
            // later changes only this cover.
            _rendererMaterial           = _iceCover.material;
        }
        else
        {
            Debug.LogWarning( "CharacterIceHitFeedback: no ice cover set for the feedback.");
        }
    }

    private void FinishIce()
    {
        if( _iceCover != null )
        {
            _iceCover.gameObject.GetComponent< AutoDisposablePooledObject>().AutoDispose();
        }
    }

    private bool _hasAlreadyStop = false;

	void Awake()
	{
        if( _enemyRenderer != null )
        {
            // Renderer.materials returns this renderer's own material copies, so tinting slot 0
            // leaves other enemies alone; the starting color is kept here for Stop to restore.
            _enemyIceMaterial = _enemyRenderer.materials[ 0];
            _enemyDefaultColor = _enemyIceMaterial.GetColor( "_Color");
        }
	}

    void SetIceColorOnEnemy()
    {
        if( _enemyRenderer == null || _enemyIceMaterial == null ) { return; }

        Color iceColor      = CavemenSingleton.PowerManager.FrozenColor;
        _enemyIceMaterial.SetColor( "_Color", iceColor);
    }

    public override void Hit()
    {
        // A running effect gives its cover back before the new one is taken.
        Stop();
        InitIce();

        _inEffect           = true;
        _effectTimer        = 0;
        CoverEnabled        = true;
        SetEffect( 0);

        SetIceColorOnEnemy();
    }

    public override void Stop()
    {
        // Stop is called from Hit and from Update when the timer runs out; the flag keeps a second
        // call from disposing the pooled cover again.
        if( !_hasAlreadyStop )
        {
            _hasAlreadyStop = true;
            CoverEnabled    = false;
            _inEffect       = false;

            FinishIce();
            if( _enemyIceMaterial != null ) { _enemyIceMaterial.SetColor( "_Color", _enemyDefaultColor); }
        }
    }

	private void Update ()
    {
        // Nothing advances while not in game, so the fade pauses with the game rather than
        // finishing.
        if (!CavemenSingleton.InGameFlow.InGame)
        {
            return;
        }
		if( _inEffect )
        {
            if( _iceCover != null )  
            { 
                // The cover follows the character on every frame while the effect runs.
                _iceCover.transform.position   = transform.position; 
            }
            _effectTimer                += Time.deltaTime;

            // With a 0.5 s duration, at 0.25 s the factor is 0.5 and opacity is half of the alpha;
            // once the timer reaches 0.5 s the effect stops instead.
            bool effectIsFinish         = _effectTimer >= _effectDuration;
            if( effectIsFinish )
            {
                Stop();
            }
            else
            {
                float effectFactor      = _effectTimer / _effectDuration;
                SetEffect( effectFactor);
            }
        }
	}
}
