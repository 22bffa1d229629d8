/*
 * Event data raised when a card is collected, flagging passive cards.
 */
using UnityEngine;

public class CollectCardEventData : EventData
{
    public CollectCardEventData() : base() { }

    public bool IsPassiveCard { get; set; }
}
