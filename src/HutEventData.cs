/*
 * Event data for a hit on the hut, flagging whether it took damage.
 */
using UnityEngine;

public class HutEventData : EventData
{
    public HutEventData() : base() { }

    public bool TookDamage { get; set; }

}
