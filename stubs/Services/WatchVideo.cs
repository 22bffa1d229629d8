// Stand-in for the ad network's rewarded videos: no video is played, so OnFreeCoinOfferReceived, which the
// code subscribes to, is never raised.
using System;

public class WatchVideo
{
  public static event Action<int> OnFreeCoinOfferReceived;
}
