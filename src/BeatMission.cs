/*
 * Counts power kills that match a set of tracked conditions and reports success once enough have
 * been seen. Init turns the Track flags into a required bit mask. The event manager calls Check
 * with kill data; Check builds the same kind of mask from what matched and counts a beat only on
 * an exact match, raising EventOnNewBeat each time. With UseDuration, the first Check starts a
 * timer that Update ticks, and when it ends the count is cleared, so the beats must land within
 * that window.
 */
using UnityEngine;
using System;

public class BeatMission : Mission, IUpdatable
{
    public class BeatMissionProperties : MissionProperties
    {
        public int BeatNumber;

        public bool TrackEffectType;
        public PowerCard.EEffectType EffectType;

        public bool TrackCharacterType;
        public int CharacterTypeMask;

        public bool TrackPowerType;
        public PowerController.EPowerType PowerType;

        public bool UseDuration;
        public float Duration;
    }

    private int _beatCount;
    private int _globalCdt;

    GameplayTimer _timer;
    bool _timerStarted;

    public event Action<BeatMission, int> EventOnNewBeat;

    public BeatMission()
    {
        _beatCount = 0;
        _timer = new GameplayTimer();
    }

    public BeatMissionProperties BeatProperties
    {
        get
        {
            return Properties as BeatMissionProperties;
        }
        set
        {
            Properties = value;
        }
    }

    public int BeatCount
    {
        get
        {
            return _beatCount;
        }
    }

    /// <summary>
    /// Bit 0 is effect type, bit 1 power type and bit 2 character type, the same order Check uses.
    /// For example, tracking effect and character type gives 1 | 4 = 5, and tracking nothing gives
    /// 0.
    /// </summary>
    void InitCdtBit()
    {
        _beatCount = 0;
        int bitterIndex = 0;
        int evalEffectType = BeatProperties.TrackEffectType ? 1 << bitterIndex : 0;
        bitterIndex++;
        int evalPowerType = BeatProperties.TrackPowerType ? 1 << bitterIndex : 0;
        bitterIndex++;
        int evalChararacterType = BeatProperties.TrackCharacterType ? 1 << bitterIndex : 0;

        _globalCdt = evalEffectType | evalChararacterType | evalPowerType;
    }

    public void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame) return;
        if (Activated && BeatProperties.UseDuration)
        {
            _timer.Update();
        }
    }

    public override void Init()
    {
        base.Init();

        InitCdtBit();
        if (BeatProperties.UseDuration)
        {
            _timer.TimerDuration = BeatProperties.Duration;
            _timerStarted = false;
            _timer.timerEndedEvent += OnTimerEnd;
        }
    }

    protected override void Register()
    {
        EventManagerCaveman.Instance.RegisterEnemyKillAnalizer(this);
    }

    protected override void Unregister()
    {
        EventManagerCaveman.Instance.UnregisterEnemyKillAnalizer(this);
    }

    protected override bool Check(EventData ed)
    {
        PowerKillEventData data = ed as PowerKillEventData;

        // The window starts at the first checked kill, not at Init, and starts again at the first
        // kill after each reset.
        if (!_timerStarted && BeatProperties.UseDuration)
        {
            _timerStarted = true;
            _timer.StartTimer();
        }

        int currentCdt = 0;
        // CharacType becomes a one-hot bit tested against the mask, so one mask can accept several
        // types; e.g. type 3 gives 8, which matches mask 12 but not mask 3.
        int powerTypeB = (int)data.CharacType;
        int powerType = 1 << powerTypeB;
        bool typesMatch = ((powerType & BeatProperties.CharacterTypeMask) != 0);

        int eTypeBit = (data.EffectType == BeatProperties.EffectType) && BeatProperties.TrackEffectType ? 1 << currentCdt : 0;
        currentCdt++;
        int powTypeBit = (data.PowerType == BeatProperties.PowerType) && BeatProperties.TrackPowerType ? 1 << currentCdt : 0;
        currentCdt++;
        int characTypeBit = typesMatch && BeatProperties.TrackCharacterType ? 1 << currentCdt : 0;

        int evalCdt = eTypeBit | characTypeBit | powTypeBit;
        // Untracked conditions give 0 on both sides, so only the tracked ones must match; with a
        // required mask of 5, a kill matching only the effect gives 1 and is not counted.
        if (evalCdt == _globalCdt)
        {
            _beatCount++;
            if (EventOnNewBeat != null)
            {
                EventOnNewBeat(this, _beatCount);
            }
        }

        bool result = false;
        if (_beatCount >= BeatProperties.BeatNumber)
        {
            result = true;
            // After success, the timer's end no longer resets the count.
            _timer.timerEndedEvent -= OnTimerEnd;

        }
        return result;
    }

    /// <summary>
    /// Running out of time clears every beat, so counting restarts at zero.
    /// </summary>
    void OnTimerEnd()
    {
        _beatCount = 0;
        _timerStarted = false;
        _timer.Stop();
    }
}
