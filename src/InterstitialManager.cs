/*
 * Decides whether an interstitial ad should appear after a mission, and shows it when asked. Awake
 * registers the instance and subscribes OnChangedState to the in-game flow. Each transition to
 * MENU counts a mission and arms _shouldDisplayAd when interstitials are activated, the stored
 * tutorial flag is set and the count is even. ShowInterstitial uses up the armed flag once. While
 * the ad runs it blocks menu input and routes Android back navigation to the ad system, then
 * restores both in the ad callback before reporting the result to the caller.
 */
using Valbezo;
using Valbezo.Game;
using UnityEngine;
using System;
using static CavemenSingleton;

public class InterstitialManager : MonoBehaviour {
  private static InterstitialManager _instance;
  private static bool _bInterstitialActivated = true;
  private bool _tutoHasEnded;
  private int _missionCount = 0;
  /// <summary>
  /// Holds the caller's completion callback so the asynchronous ad callback can report whether an
  /// ad was displayed.
  /// </summary>
  private Action<bool /*displayed Interstitial*/> onShowInterstitial;
  private bool _shouldDisplayAd = false;

  public static InterstitialManager Instance {
    get {
      return _instance;
    }
  }

  public static bool ActivateInterstitials {
    set {
      _bInterstitialActivated = value;
    }
    get {
      return _bInterstitialActivated;
    }
  }

  //
  // Unity FUNCTIONS
  //

  private void Awake() {
    // A second instance only logs an error and then replaces the first, so Instance returns the
    // most recently awakened manager.
    if (_instance != null) {
      Debug.LogError("There is multiple instance of the Interstitial Manager!!!!");
    }
    _instance = this;
    InGameFlow.InGameFlowHasChangeState += OnChangedState;
  }

  private void OnDestroy() {
    // A destroyed manager no longer follows a flow that outlives it.
    if (InGameFlow != null) {
      InGameFlow.InGameFlowHasChangeState -= OnChangedState;
    }
  }

  //
  // PRIVATE FUNCTIONS
  //

  private bool CheckEndedTuto() {
    UserSettings.Instance.GetStoredValue(EEnvDict.UserProfile, "TutorialEnded", out _tutoHasEnded);
    return _tutoHasEnded;
  }

  private bool CheckMissionCount() {
    // Only even counts arm an ad. For example, the first MENU transition gives count 1 (no ad) and
    // the second gives count 2 (ad armed).
    return _missionCount % 2 == 0;
  }
  //
  // PUBLIC FUNCTIONS
  //

  public void ShowInterstitial(Action<bool /*displayed Interstitial*/> completionAction) {
    Debug.Log("InterstitialManager::ShowInterstitial : " + _shouldDisplayAd + ". Mission Count: " + _missionCount);
    if (_shouldDisplayAd) {
      // The flag is cleared before showing, so another ad needs a fresh MENU transition to re-arm
      // it.
      _shouldDisplayAd = false;
      onShowInterstitial = completionAction;
      NavigationManager.Instance.BackNavigationAndroidHandler = Ads.Instance.BackNavigationAndroidHandler;
      DisableMenuInput.Instance.InputBlocked = true;

      Ads.Instance.ShowSplashInterstitial(res => {
        NavigationManager.Instance.BackNavigationAndroidHandler = null;
        DisableMenuInput.Instance.InputBlocked = false;
        // Requests the next interstitial to be cached once this one finishes.
        Ads.Instance.CacheInterstitial(string.Empty);
        if (onShowInterstitial != null) {
          onShowInterstitial(res);
        }
      });
    } else if (completionAction != null) {
      // With no armed ad, the caller still receives false immediately so its own flow can
      // continue.
      completionAction(false);
    }
  }
  //
  // Utility Functions
	//

  private void OnChangedState(CavemenInGameFlow.E_INGAME_STATE newState) {
    // While an ad is armed but not yet shown, further MENU transitions neither count missions nor
    // re-evaluate the conditions.
    if (newState == CavemenInGameFlow.E_INGAME_STATE.MENU && !_shouldDisplayAd) {
      _missionCount++;
      _shouldDisplayAd = _bInterstitialActivated && CheckEndedTuto() && CheckMissionCount();
      Debug.Log("InterstitialManager:: NewGame: " + _shouldDisplayAd + " = " + _bInterstitialActivated + " && " + CheckEndedTuto() + " && " + CheckMissionCount());
      Ads.Instance.CacheInterstitial(string.Empty);
    }
  }
}
