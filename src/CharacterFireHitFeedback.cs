/*
 * Shows a short burn effect when a character is hit by fire. Awake makes a per-character copy of
 * the burn material and Start saves the renderer's first material. Hit swaps the first material
 * slot to the burn copy and spawns a pooled fire effect; Update fades the burn factor over the
 * effect duration and calls Stop, which restores the first material and stops the fire effect.
 */
using UnityEngine;

public class CharacterFireHitFeedback : AbstractCharacterHitFeedback
{
    [SerializeField]
    private Material        _burnMaterialPrefab             = null;
    private Material        _burnMaterial                   = null;
    [SerializeField]
    private Renderer        _characterRenderer              = null;

    private Material        _defaultMaterial                = null;

    [SerializeField]
    private GameObject      _hitSimpleFx                    = null;
    private SimpleFx        _hitFire                        = null;

    [SerializeField]
    private float           _burnEffectStartRatio           = 0.6f;   
    [SerializeField]
    private float           _effectDuration                 = 0.5f;
    private float           _effectTimer                    = 0;
    private bool            _inEffect                       = false;

    private void SetEffect(float effectFactor)
    {
        if(_burnMaterial == null)
            return;

        // The factor drops as the effect ratio rises: ratio 0 gives 0.6, 0.5 gives 0.3 and 1 gives
        // 0 with the default start ratio.
        float realEffectFactor = Mathf.Lerp(0, _burnEffectStartRatio, 1.0f - effectFactor);
        _burnMaterial.SetFloat("_EffectFactor", realEffectFactor);
    }

    private void ChangeCharacterMaterial(Material mat)
    {
        if(_characterRenderer != null && mat != null)
        {
            // Renderer.materials returns a copy of the array, so the edited array is assigned back
            // for the change to apply.
            Material[] mats = _characterRenderer.materials;
            mats[0] = mat;
            _characterRenderer.materials = mats;
        }
    }

    private void Start()
    {
        if(_characterRenderer != null)
        {
            _defaultMaterial = _characterRenderer.materials[0];
        }
    }

    private void Awake()
    {
        // A separate instance, so setting its effect factor changes only this character.
        _burnMaterial = new Material(_burnMaterialPrefab);
    }

    /// <summary>
    /// Hitting again while burning restarts the timer and spawns another fire effect.
    /// </summary>
    public override void Hit()
    {
        _inEffect = true;
        _effectTimer = 0;

        ChangeCharacterMaterial(_burnMaterial);
        SetEffect(0);

        _hitFire = null;
        GameObject fxInstance = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_hitSimpleFx);
        if(fxInstance != null)
        {
            // The fire effect takes this object's local position.
            fxInstance.transform.localPosition = transform.localPosition;

            _hitFire = fxInstance.GetComponent<SimpleFx>();
            _hitFire.StartFx(delegate(GameObject fx) { fx.GetComponent<AutoDisposablePooledObject>().AutoDispose(); } );
        }
    }
    
    public override void Stop()
    {
        ChangeCharacterMaterial(_defaultMaterial);
        _inEffect = false;

        if (_hitFire != null)
        {
            _hitFire.StopFx();
        }
    }

    void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        if(_inEffect)
        {
            _effectTimer += Time.deltaTime;
            // The effect stops once the timer reaches the duration; before that the burn factor is
            // updated from the ratio.
            bool reachedEnd = _effectTimer >= _effectDuration;
            if(reachedEnd)
            {
                Stop();
            }
            else
            {
                float ratio = _effectTimer / _effectDuration;
                SetEffect(ratio);
            }
        }
    }
}
