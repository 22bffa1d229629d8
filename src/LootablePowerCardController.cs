/*
 * A power card loot item built like the passive card controller. It raises OnDroppedEvent at drop
 * start, posts a non-passive collect-card event on click, shows collect-card mission progress only
 * during that click, pulses a glow and raises OnDisapearedEvent on timeout. By default the looted
 * card is added to the deck, but static hooks let other code take it instead.
 */
using UnityEngine;

public class LootablePowerCardController : LootableItemController<PowerCard>
{
    public delegate void LootMethod(LootItem card);
    /// <summary>
    /// Used only when OverrideLootMethod is true and this is non-null; it is shared by every power
    /// card controller.
    /// </summary>
    public static LootMethod OverridedLootMethod;
    /// <summary>
    /// Static and never reset here, so once set it applies to every later loot until it is cleared.
    /// </summary>
    public static bool OverrideLootMethod = false;

    public delegate void LootEventArgs(LootablePowerCardController sender);
    public static event LootEventArgs OnDroppedEvent;
    public static event LootEventArgs OnLootedEvent;
    public static event LootEventArgs OnDisapearedEvent;

    private bool _lastCardLooted;
    private int _iteratorMissions;

    [SerializeField]
    private Renderer _glowRenderer;
    [SerializeField]
    private SimpleFx _soundCardCollect;
    [SerializeField]
    private SimpleFx _soundCardDrop;

    private bool _glowEnabled;
    private float _glowTimer;
    [SerializeField]
    private float _glowPeriod = 1;

    public PowerCard ItemToLoot { get { return _itemToLoot; } }

    private void OnEnable()
    {
        // Only missions current at enable time are subscribed; OnDisable removes the handler from
        // the same list.
        foreach (var mission in CavemenSingleton.MissionManager.CurrentMissions)
        {
            if (mission is CollectCardsMission)
            {
                ((CollectCardsMission)mission).EventOnNewCollectCard += OnCollectCardsMissionProgress;
            }
        }
    }

    public override void StartDropping(Vector3 startPosition, Vector3 endPosition, float duration, float gravity)
    {
        base.StartDropping(startPosition, endPosition, duration, gravity);
        _lastCardLooted = false;

        if (OnDroppedEvent != null)
            OnDroppedEvent(this);

        if (_soundCardDrop != null)
        {
            _soundCardDrop.StartFx();
        }
    }

    protected override void DoSpecificUpdate()
    {
        if (_currentState == ItemState.Disappear || _currentState == ItemState.BeeingLooted)
            return;

        if (_glowRenderer != null)
        {
            _glowTimer += Time.deltaTime;
            float factor = 0.5f * Mathf.Cos(_glowTimer * _glowPeriod * 2.0f * Mathf.PI) + 0.5f;
            factor = Mathf.Lerp(0.25f, 1, factor);
            SetGlowEffect(factor);
        }
    }

    private void SetGlowEffect(float factor)
    {
        _glowRenderer.material.SetFloat("_Alpha", factor);
    }

    protected override void OnSpecificItemClicked()
    {
        // While this is true, only this card prints the mission progress notices raised during
        // ReceiveEventData, since every enabled card is subscribed.
        _lastCardLooted = true;

        var collectCardEventData = new CollectCardEventData();
        collectCardEventData.IsPassiveCard = false;
        EventManagerCaveman.Instance.ReceiveEventData(collectCardEventData);

        _lastCardLooted = false;
        _iteratorMissions = 0;

        // For example, a true flag with no delegate assigned falls back to AddCardToDeck, so the
        // card still reaches the deck.
        if (OverrideLootMethod && OverridedLootMethod != null)
            OverridedLootMethod(_itemToLoot);
        else
            CavemenSingleton.DeckManager.AddCardToDeck(_itemToLoot);

        if (OnLootedEvent != null)
            OnLootedEvent(this);

        if (_soundCardCollect != null)
        {
            _soundCardCollect.StartFx();
        }
        else
            Debug.LogWarning("Sound _soundCardCollect is null");
    }

    public override void ToDisappear()
    {
        // Listeners run after the base call, which may already have run End and the dispose
        // callback.
        base.ToDisappear();
        if (OnDisapearedEvent != null)
            OnDisapearedEvent(this);
    }

    private void OnCollectCardsMissionProgress(CollectCardsMission mission, int progress)
    {
        if (_lastCardLooted)
        {
            // Offsets stack 0.5 apart for each notice within one click: 0, 0.5, 1.0.
            CavemenSingleton.AnimatedTextManager.WriteText(progress + " / " + mission.CollectCardsProperties.NbCard, "MissionProgressFeedback", transform, new Vector3(0f, 0.5f * _iteratorMissions, 0f));
            _iteratorMissions++;
        }
    }

    private void OnDisable()
    {
        if (CavemenSingleton.MissionManager != null)
        {
            foreach (var mission in CavemenSingleton.MissionManager.CurrentMissions)
            {
                if (mission is CollectCardsMission)
                {
                    ((CollectCardsMission)mission).EventOnNewCollectCard -= OnCollectCardsMissionProgress;
                }
            }
        }
    }
}
