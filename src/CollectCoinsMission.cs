/*
 * Counts stone coins from coin events until the total reaches NbCoins. Register hooks it into
 * EventManagerCaveman as a coin analyzer. Check adds each event's coins, passes the running total
 * to EventOnNewCollectCoin, and returns true once the goal is met. With UseDuration, the first
 * coin event starts a timer, which Update advances while in game and Activated. If the timer ends
 * first, the count drops to 0 and the next coin starts a new window.
 */
using UnityEngine;
using System;

public class CollectCoinsMission : Mission, IUpdatable
{
    public class CollectCoinsMissionProperties : MissionProperties
    {
        public float Duration;
        public bool UseDuration;
        public int NbCoins;
    }

    private GameplayTimer _timer;
    private bool _timerStarted;

    /// <summary>
    /// Coins counted in the current window; Init and OnTimerEnd set it back to 0.
    /// </summary>
    private int _collectCount;
    public int CollectCount { get { return _collectCount; } }

    public CollectCoinsMissionProperties CollectCoinsProperties
    {
        get
        {
            return Properties as CollectCoinsMissionProperties;
        }
        set
        {
            Properties = value;
        }
    }

    public CollectCoinsMission() : base()
    {
        _collectCount = 0;
    }

    public Action<CollectCoinsMission, int> EventOnNewCollectCoin;

    public override void Init()
    {
        base.Init();
        _collectCount = 0;
        _timerStarted = false;

        // The timer is created only when UseDuration is set, and Update reaches it only behind
        // that same flag.
        if (CollectCoinsProperties.UseDuration)
        {
            _timer = new GameplayTimer();
            _timer.TimerDuration = CollectCoinsProperties.Duration;
            _timer.timerEndedEvent += OnTimerEnd;
        }
    }

    public void Update()
    {
        if(!CavemenSingleton.InGameFlow.InGame)
        {
            return;
        }

        if (Activated && CollectCoinsProperties.UseDuration)
        {
            _timer.Update();
        }
    }

    protected override void Register()
    {
        EventManagerCaveman.Instance.RegisterCollectCoinsAnalizer(this);
    }

    protected override void Unregister()
    {
        EventManagerCaveman.Instance.UnregisterCollectCoinsAnalizer(this);
    }

    protected override bool Check(EventData ed)
    {
        CollectCoinEventData data = ed as CollectCoinEventData;
        if (!_timerStarted && CollectCoinsProperties.UseDuration)
        {
            _timerStarted = true;
            _timer.StartTimer();
        }

        _collectCount += data.StoneCoins;

        if (EventOnNewCollectCoin != null)
            EventOnNewCollectCoin(this, _collectCount);

        bool res = false;
        // E.g. NbCoins 10: events of 4 and 7 give 11, which meets the goal. The timer handler is
        // then removed, so a later expiry no longer zeroes the count.
        if (_collectCount >= CollectCoinsProperties.NbCoins)
        {
            res = true;

            if (_timer != null)
                _timer.timerEndedEvent -= OnTimerEnd;
        }

        return res;
    }

    private void OnTimerEnd()
    {
        _collectCount = 0;
        _timerStarted = false;

        _timer.Stop();
    }

}
