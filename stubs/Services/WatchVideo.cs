// Stand-in for the ad network's rewarded videos: no video is played; a watched free-coin offer
// is reported to the subscribers of OnFreeCoinOfferReceived with its coins.
using System;
using UnityEngine;

public class WatchVideo
{
  public static event Action<int> OnFreeCoinOfferReceived;

  /// <summary>The player watched a free-coin video to its end and earns these coins.</summary>
  public static void ReceiveFreeCoinOffer(int coins)
  {
    Debug.Log("[WatchVideo] Free coin offer received: " + coins);
    if (OnFreeCoinOfferReceived != null)
    {
      OnFreeCoinOfferReceived(coins);
    }
  }
}
