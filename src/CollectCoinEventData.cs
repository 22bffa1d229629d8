/*
 * Event data carrying how many stone coins one collection event added.
 */
using UnityEngine;

public class CollectCoinEventData : EventData
{
    public CollectCoinEventData() : base() { }

    public int StoneCoins { get; set; }
}
