/*
 * Flashes a character's material colour when it is hit. Awake takes the renderer's material and
 * saves its original colour. Hit starts a timer, and Update blends from the original colour to the
 * feedback colour by a curve over the duration, then Stop puts the original colour back and idles
 * the timer.
 */
using UnityEngine;

public class CharacterHitFeedback : MonoBehaviour
{
    [SerializeField]
    private PowerCard.EEffectType   _powerType;
    [SerializeField]
    private MeshRenderer            _characterRenderer              = null;
    private Material                _characterMaterial              = null;
    [SerializeField]
    private AnimationCurve          _curve                          = null;
    [SerializeField]
    private float                   _effectDuration                 = 1.0f;
    /// <summary>
    /// A negative value means no effect is running; Hit sets it to zero and Stop sets it back to
    /// -1.
    /// </summary>
    private float                   _effectTime                     = -1.0f;
    [SerializeField]
    private Color                   _feedbackColor                  = Color.white;
    private Color                   _characterDefaultColor          = Color.white;

    public PowerCard.EEffectType PowerType
    {
        get
        {
            return _powerType;
        }
    }

    private void RetrieveCharacterMaterial()
    {
        if(_characterRenderer == null)
            return;

        _characterMaterial = _characterRenderer.material;
    }

    private void RetrieveCharacterDefaultColor()
    {
       if(_characterMaterial == null)
            return;

       _characterDefaultColor = _characterMaterial.GetColor("_Color");
    }

    private void SetCharacterColor(Color newColor)
    {
       if(_characterMaterial == null)
            return;
 
       _characterMaterial.SetColor("_Color", newColor);
    }

    private void ResetColor()
    {
        SetCharacterColor(_characterDefaultColor);
    }

    private void SetColorFromColorRatio(float colorRatio)
    {
        // The curve output is the blend ratio: 0 is the original colour and 1 the feedback colour.
        Color color = Color.Lerp(_characterDefaultColor, _feedbackColor, colorRatio);
        SetCharacterColor(color);
    }

    private void SetEffectColor(float effectRatio)
    {
        float factor = _curve.Evaluate(effectRatio);
        SetColorFromColorRatio(factor);
    }

    private bool UpdateEffectColor(float deltaTime)
    {
        _effectTime += deltaTime;
        // Strictly greater, so the frame that lands exactly on the duration still draws the final
        // blend.
        bool hasReachedTimeLimit = _effectTime > _effectDuration;

        // With a one second duration, 0.5 seconds gives a ratio of 0.5, which the curve maps to
        // the blend ratio.
        float effectRatio = Mathf.Clamp01(_effectTime / _effectDuration);
        SetEffectColor(effectRatio);

        return hasReachedTimeLimit;
    }

    private void Awake()
    {
        RetrieveCharacterMaterial();
        RetrieveCharacterDefaultColor();
    }

    public void Hit()
    {
        // Calling Hit during an effect restarts it from the beginning.
        _effectTime = 0;
    }

    public void Stop()
    {
        _effectTime = -1;
        ResetColor();
    }

    private void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        if(_effectTime >= 0)
        {
            float deltaTime = Time.deltaTime;
            bool hasReachedTimeLimit = UpdateEffectColor(deltaTime);
            if(hasReachedTimeLimit)
            {
                Stop();
            }
        }
    }
}
