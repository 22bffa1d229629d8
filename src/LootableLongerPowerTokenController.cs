/*
 * A longer-power token loot item built on the generic loot controller. Dropping plays a drop
 * sound, and reaching the floor raises OnDroppedEvent. A click blocks the power timer for the
 * token's block duration, writes floating feedback and raises OnClickedEvent. Until the token is
 * looted or disappearing, it pulses its glow renderer's alpha.
 */
using UnityEngine;

public class LootableLongerPowerTokenController : LootableItemController<LongerPowerToken>
{
    public delegate void LootEventArgs(LootableLongerPowerTokenController sender);
    public static event LootEventArgs OnDroppedEvent;
    public static event LootEventArgs OnClickedEvent;

    [SerializeField]
    private SimpleFx _soundTokenDrop;

    private bool _glowEnabled;
    [SerializeField]
    private Renderer _glowRenderer;
    private float _glowTimer;
    [SerializeField]
    private float _glowPeriod = 1;

    private Color _currentColor = Color.black;


    public override void StartDropping(Vector3 startPosition, Vector3 endPosition, float duration, float gravity)
    {
        base.StartDropping(startPosition, endPosition, duration, gravity);
        if (_soundTokenDrop != null)
        {
            _soundTokenDrop.StartFx();
        }
        else
            Debug.LogWarning("Sound _soundTokenDrop is null");
    }

    protected override void ToClickable()
    {
        // Raised before the base call switches the state to Clickable.
        if (OnDroppedEvent != null)
            OnDroppedEvent(this);

        base.ToClickable();
    }

    protected override void OnSpecificItemClicked()
    {
        CavemenSingleton.LongerPowerTokenManager.BlockPowerTimer(_itemToLoot.BlockDuration);
        CavemenSingleton.AnimatedTextManager.WriteText("LongerPower_InGame", string.Empty, "FreezePowerFeedback", transform);

        // Raised last, after the timer block and the feedback text.
        if (OnClickedEvent != null)
            OnClickedEvent(this);
    }

    protected override void DoSpecificUpdate()
    {
        if (_currentState == ItemState.Disappear || _currentState == ItemState.BeeingLooted)
            return;

        if (_glowRenderer != null)
        {
            _glowTimer += Time.deltaTime;
            // The same pulse as the other loot items: the alpha swings between 0.25 and 1 once
            // every 1/_glowPeriod seconds.
            float factor = 0.5f * Mathf.Cos(_glowTimer * _glowPeriod * 2.0f * Mathf.PI) + 0.5f;
            factor = Mathf.Lerp(0.25f, 1, factor);
            SetGlowEffect(factor);
        }
    }

    private void SetGlowEffect(float factor)
    {
        _glowRenderer.material.SetFloat("_Alpha", factor);
    }

    protected override void SpecificReset()
    {

    }
}
