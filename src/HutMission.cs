/*
 * Tracks whether the hut has lasted a full Duration without damage. Each event reaching Check
 * starts the timer if it is idle. A damaging event while the timer runs stops it, so it restarts
 * from that same event. Update advances the timer only while in game. When the timer ends,
 * _noDamage is set, and Check returns true from then on.
 */
using UnityEngine;

public class HutMission : Mission, IUpdatable
{

    public class HutMissionProperties : MissionProperties
    {
        public float Duration;
    }
    private GameplayTimer _timer;
    private bool _timerStarted;

    /// <summary>
    /// Set only by OnTimerEnd; nothing in this class sets it back to false.
    /// </summary>
    private bool _noDamage;

    public HutMission()
        : base()
    {
        _timer = new GameplayTimer();
        _noDamage = false;
    }


    public HutMissionProperties HutProperties
    {
        get
        {
            return Properties as HutMissionProperties;
        }
        set
        {
            Properties = value;
        }
    }

    public GameplayTimer Timer
    {
        get { return _timer; }
    }


    public override void Init()
    {
        base.Init();
        _timer.TimerDuration = HutProperties.Duration;
        _timer.timerEndedEvent += OnTimerEnd;
    }

    public void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame)
        {
            return;
        }

        _timer.Update();
    }

    protected override void Register()
    {
        EventManagerCaveman.Instance.RegisterHutHitAnalizer(this);
    }

    protected override void Unregister()
    {
        EventManagerCaveman.Instance.UnregisterHutHitAnalizer(this);
    }

    protected override bool Check(EventData ed)
    {
        HutEventData data = ed as HutEventData;
        if (_timerStarted && data.TookDamage)
        {
            _timerStarted = false;
            _timer.Stop();
        }

        if (!_timerStarted)
        {
            _timerStarted = true;
            _timer.StartTimer();
        }

        // The timer's end is only reported on the next hut event, because the result is read here
        // rather than pushed when the timer ends.
        return _noDamage;
    }

    private void OnTimerEnd()
    {
        _noDamage = true;
        _timerStarted = false;
        _timer.TimerDuration = HutProperties.Duration;
    }

}
