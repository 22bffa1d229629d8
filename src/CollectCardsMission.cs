/*
 * Counts card collections reported by the event manager and reports success once NbCard have been
 * collected, raising EventOnNewCollectCard with the running count after each one.
 */
using System;

public class CollectCardsMission : Mission
{
    public class CollectCardsMissionProperties : MissionProperties
    {
        public int NbCard;
    }

    private int _collectCount;

    public Action<CollectCardsMission, int> EventOnNewCollectCard;

    public CollectCardsMission()
    {
        _collectCount = 0;
    }

    public CollectCardsMissionProperties CollectCardsProperties
    {
        get
        {
            return Properties as CollectCardsMissionProperties;
        }
        set
        {
            Properties = value;
        }
    }

    public int CollectCount
    {
        get
        {
            return _collectCount;
        }
    }

    protected override void Register()
    {
        EventManagerCaveman.Instance.RegisterCollectCardAnalizer(this);
    }

    protected override void Unregister()
    {
        EventManagerCaveman.Instance.UnregisterCollectCardAnalizer(this);
    }

    protected override bool Check(EventData ed)
    {
        CollectCardEventData data = ed as CollectCardEventData;

        // Each delivered event counts as one card whatever its content; with NbCard 3 the third
        // call returns true, and with NbCard 0 even the first does.
        _collectCount++;
        if (EventOnNewCollectCard != null)
        {
            EventOnNewCollectCard(this, _collectCount);
        }
        return _collectCount >= CollectCardsProperties.NbCard;
    }

    public override void Init()
    {
        base.Init();
        // The count restarts whenever the mission is initialised again.
        _collectCount = 0;
    }
}
