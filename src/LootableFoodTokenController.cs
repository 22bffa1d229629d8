/*
 * A food token loot item built on the generic loot controller. Dropping also plays a drop sound,
 * and reaching the floor raises a static event. A click heals the hut by the token's food amount
 * and shows that amount as floating text. Until the token is being looted or is disappearing, it
 * pulses the alpha of a glow renderer every frame.
 */
using UnityEngine;

public class LootableFoodTokenController : LootableItemController<FoodToken>
{
    public delegate void LootEventArgs(LootableFoodTokenController sender);
    public static event LootEventArgs OnDroppedEvent;

    [SerializeField]
    private SimpleFx _soundTokenDrop;
    [SerializeField]
    private Renderer _glowRenderer;

    private bool _glowEnabled;
    private float _glowTimer;
    [SerializeField]
    private float _glowPeriod = 1;

    private Color _currentColor = Color.black;

    private Material _baseMaterial;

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

    protected override void OnSpecificItemClicked()
    {
        CavemenSingleton.Hut.Heal(_itemToLoot.FoodEarn);

        CavemenSingleton.AnimatedTextManager.WriteText(_itemToLoot.FoodEarn.ToString(), "FoodRegenFeedback", transform);
    }


    protected override void ToClickable()
    {
        // Raised before the base call, so listeners see the item while its state is still
        // Dropping.
        if (OnDroppedEvent != null)
            OnDroppedEvent(this);

        base.ToClickable();
    }

    protected override void DoSpecificUpdate()
    {
        if (_currentState == ItemState.Disappear || _currentState == ItemState.BeeingLooted)
            return;

        if (_glowRenderer != null)
        {
            _glowTimer += Time.deltaTime;
            // The cosine gives 0..1 and repeats every 1/_glowPeriod seconds, and the Lerp narrows
            // it to 0.25..1, so with a period of 1 the alpha is 1 at 0 s and 0.25 at 0.5 s.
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
