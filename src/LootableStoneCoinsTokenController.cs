/*
 * A stone coin token loot item built on the generic loot controller. A click gives the coin amount
 * to the shop's money item and to the stone coins manager, posts a collect-coin event with that
 * amount and shows the amount as floating text. While enabled, the token listens to every
 * CollectCoinsMission and prints progress only for notices raised during its own click. It also
 * plays a drop sound and pulses a glow.
 */
using UnityEngine;

public class LootableStoneCoinsTokenController : LootableItemController<StoneCoinsToken>
{
    [SerializeField]
    private SimpleFx _soundStoneCoinsDrop;

    private bool _lastTokenLooted;
    private int _iteratorMissions;

    private bool _glowEnabled;
    [SerializeField]
    private Renderer _glowRenderer;
    private float _glowTimer;
    [SerializeField]
    private float _glowPeriod = 1;

    private void OnEnable()
    {
        // Subscribes only to missions present at enable time; OnDisable unsubscribes from the same
        // list and skips this if the mission manager is gone.
        foreach (var mission in CavemenSingleton.MissionManager.CurrentMissions)
        {
            if (mission is CollectCoinsMission)
            {
                ((CollectCoinsMission)mission).EventOnNewCollectCoin += OnCollectCoinsMissionProgress;
            }
        }
    }

    public override void StartDropping(Vector3 startPosition, Vector3 endPosition, float duration, float gravity)
    {
        base.StartDropping(startPosition, endPosition, duration, gravity);
        _lastTokenLooted = false;

        if (_soundStoneCoinsDrop != null)
        {
            _soundStoneCoinsDrop.StartFx();
        }
        else 
            Debug.LogWarning("Sound _soundStoneCoinsDrop is null");
    }

    protected override void OnSpecificItemClicked()
    {
        // True only while the coins are handed out and the event is posted, so progress notices
        // raised then print above this token rather than above other enabled tokens.
        _lastTokenLooted = true;

        Valbezo.Shop.Instance.GetGameItem(Valbezo.Shop.Instance.MoneyName).Give(_itemToLoot.StoneCoins);

        CavemenSingleton.StoneCoinsTokenManager.AddStoneCoins(_itemToLoot.StoneCoins);

        var collectCoinEventData = new CollectCoinEventData();
        collectCoinEventData.StoneCoins = _itemToLoot.StoneCoins;
        EventManagerCaveman.Instance.ReceiveEventData(collectCoinEventData);

        CavemenSingleton.AnimatedTextManager.WriteText(_itemToLoot.StoneCoins.ToString(), "LootMoneyFeedback", transform);

        _lastTokenLooted = false;
        // Resets the stacking offset so the next click starts at height 0.
        _iteratorMissions = 0;
    }

    private void OnCollectCoinsMissionProgress(CollectCoinsMission mission, int progress)
    {
        if (_lastTokenLooted)
        {
            // Notices stack 0.5 apart; for example, two coin missions advanced by one click print
            // at 0 and 0.5.
            CavemenSingleton.AnimatedTextManager.WriteText(progress + " / " + mission.CollectCoinsProperties.NbCoins, "MissionProgressFeedback", transform, new Vector3(0f, 0.5f * _iteratorMissions, 0f));
            _iteratorMissions++;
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

    protected override void SpecificReset()
    {

    }

    private void OnDisable()
    {
        if (CavemenSingleton.MissionManager != null)
        {
            foreach (var mission in CavemenSingleton.MissionManager.CurrentMissions)
            {
                if (mission is CollectCoinsMission)
                {
                    ((CollectCoinsMission)mission).EventOnNewCollectCoin -= OnCollectCoinsMissionProgress;
                }
            }
        }
    }
}
