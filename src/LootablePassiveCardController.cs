/*
 * A passive card loot item that raises OnDroppedEvent as the drop starts. A click posts a
 * collect-card event flagged as passive, adds the card to the deck, raises OnLootedEvent and plays
 * a collect sound. While enabled, the card listens to every CollectCardsMission and shows progress
 * text only for notices that arrive during its own click handling. It also pulses a glow and
 * raises OnDisapearedEvent when it times out.
 */
using UnityEngine;

public class LootablePassiveCardController : LootableItemController<PassiveCard>
{
    public delegate void LootEventArgs(LootablePassiveCardController sender);
    public static event LootEventArgs OnDroppedEvent;
    public static event LootEventArgs OnLootedEvent;
    public static event LootEventArgs OnDisapearedEvent;

    [SerializeField]
    private Renderer _glowRenderer;
    [SerializeField]
    private SimpleFx _soundCardCollect;
    [SerializeField]
    private SimpleFx _soundCardDrop;

    private bool _lastCardLooted;
    private int _iteratorMissions;

    private bool _glowEnabled;
    private float _glowTimer;
    [SerializeField]
    private float _glowPeriod = 1;

    public PassiveCard ItemToLoot { get { return _itemToLoot; } }

    private void OnEnable()
    {
        // Only missions present at enable time are subscribed; OnDisable walks the same list to
        // unsubscribe.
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

        // Unlike the token controllers, this fires at drop start, not on landing.
        if (OnDroppedEvent != null)
            OnDroppedEvent(this);

        // A missing drop sound is skipped silently, unlike the collect sound.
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
        // Every enabled card is subscribed, so this flag makes only the clicked card print the
        // notices raised while ReceiveEventData runs.
        _lastCardLooted = true;

        var collectCardEventData = new CollectCardEventData();
        collectCardEventData.IsPassiveCard = true;
        EventManagerCaveman.Instance.ReceiveEventData(collectCardEventData);

        _lastCardLooted = false;
        // Resets the stacking offset for the next click.
        _iteratorMissions = 0;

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
        // The base call may already have run End and the dispose callback before listeners hear of
        // it.
        base.ToDisappear();
        if (OnDisapearedEvent != null)
            OnDisapearedEvent(this);
    }

    private void OnCollectCardsMissionProgress(CollectCardsMission mission, int progress)
    {
        if (_lastCardLooted)
        {
            // Each further notice stacks 0.5 higher: the first at 0, the third at 1.0.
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
