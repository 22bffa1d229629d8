// Stand-in for the ad network: nothing is shown; a splash interstitial is reported shown and
// closed at once when one was cached.
using System;
using UnityEngine;

public class Ads
{
  private static Ads _instance;

  private bool _interstitialCached;
  private bool _interstitialShowing;
  private Action<bool> _onInterstitialClosed;

  public static Ads Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new Ads();
      }
      return _instance;
    }
  }

  /// <summary>What the back key does while an ad is on screen: it closes the ad.</summary>
  public Action BackNavigationAndroidHandler
  {
    get
    {
      return CloseInterstitial;
    }
  }

  /// <summary>Fetches an interstitial for later; the location is only printed.</summary>
  public void CacheInterstitial(string location)
  {
    _interstitialCached = true;
    Debug.Log("[Ads] Interstitial cached (location '" + location + "')");
  }

  /// <summary>Shows the cached interstitial, which closes at once: onClosed(true); without one, onClosed(false).</summary>
  public void ShowSplashInterstitial(Action<bool> onClosed)
  {
    if (!_interstitialCached)
    {
      Debug.Log("[Ads] No interstitial cached, nothing shown");
      if (onClosed != null)
      {
        onClosed(false);
      }
      return;
    }
    _interstitialCached = false;
    _interstitialShowing = true;
    _onInterstitialClosed = onClosed;
    Debug.Log("[Ads] Splash interstitial shown");
    CloseInterstitial();
  }

  private void CloseInterstitial()
  {
    if (!_interstitialShowing)
    {
      Debug.Log("[Ads] Back: no interstitial on screen");
      return;
    }
    _interstitialShowing = false;
    Action<bool> onClosed = _onInterstitialClosed;
    _onInterstitialClosed = null;
    Debug.Log("[Ads] Splash interstitial closed");
    if (onClosed != null)
    {
      onClosed(true);
    }
  }
}
