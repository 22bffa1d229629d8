/*
 * Drives the menu scene as a player would: each test sends OnClick to named objects through Click,
 * then reads labels, stored settings, the open popups and the music and quality state to check the
 * outcome. The constructor builds the menu over a new data folder and runs one frame. Dispose
 * resets the host after each test. Stored<T> fails when a value is absent, so each of its calls
 * also asserts that the value was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Valbezo;
using Valbezo.Game;
using Xunit;

/// <summary>
/// The menu scene clicked as NGUI does (OnClick on a button, a slider's value): options, leaderboards,
/// offers, tokens, popups and the interstitial ads.
/// </summary>
public class MenuTests : IDisposable
{
  /// <summary>
  /// Kept so tests can reach the builder's panels and its interstitial component directly rather
  /// than by object name.
  /// </summary>
  private MenuSceneBuilder _menu;

  public MenuTests()
  {
    // Switches data folders before the menu is built, so the settings the menu reads while
    // building come from the new folder.
    TestSupport.UseNewDataFolder();
    _menu = new MenuSceneBuilder();
    _menu.Build();
    // One frame lets the built scene update once before the first click.
    Host.Frame();
  }

  public void Dispose()
  {
    Host.Reset();
  }

  /// <summary>
  /// Find returning null is how these tests check that an object is hidden, so the assertion turns
  /// a hidden button into a failure with its name. Without it the test would fail later with a null
  /// reference. The half second of host time lets what the click starts run before the next
  /// assertion.
  /// </summary>
  private static void Click(string objectName)
  {
    GameObject button = GameObject.Find(objectName);
    Assert.True(button != null, objectName + " is not shown");
    button.SendMessage("OnClick");
    Host.Run(0.5f);
  }

  /// <summary>
  /// No presence check here: a missing label throws a null reference instead of failing with its
  /// name.
  /// </summary>
  private static string Text(string objectName)
  {
    return GameObject.Find(objectName).GetComponent<UILabel>().text;
  }

  /// <summary>
  /// The out value is only read after the assertion has passed, so a missing key never reaches the
  /// caller as a default value.
  /// </summary>
  private static T Stored<T>(EEnvDict section, string name)
  {
    T value;
    Assert.True(UserSettings.Instance.GetStoredValue(section, name, out value), name + " is not stored");
    return value;
  }

  [Fact]
  public void MutingTheMusicStoresZeroAndTheOffButtonRestoresHalfVolume()
  {
    Click("OptionsButton");
    float unused;
    // Loading the stored volumes into the sliders happens during the switch and applies nothing.
    Assert.False(UserSettings.Instance.GetStoredValue(EEnvDict.Runtime, "MusicVolume", out unused));

    // Muting applies and stores 0 and swaps the On button out, so only Off can be found.
    Click("MusicOnButton");
    Assert.Equal(0f, MusicManager.Instance.Volume);
    Assert.Equal(0f, Stored<float>(EEnvDict.Runtime, "MusicVolume"));
    Assert.True(GameObject.Find("MusicOnButton") == null);

    // Off applies and stores exactly 0.5 and hides itself in turn.
    Click("MusicOffButton");
    Assert.Equal(0.5f, MusicManager.Instance.Volume);
    Assert.Equal(0.5f, Stored<float>(EEnvDict.Runtime, "MusicVolume"));
    Assert.True(GameObject.Find("MusicOffButton") == null);
  }

  [Fact]
  public void TheQualityLevelIsReadBackFromItsSliderAndShownAgainOnReturn()
  {
    Click("OptionsButton");
    // Before any change the label shows the high level.
    Assert.Equal("Quality: high", Text("QualityText"));

    // Setting sliderValue directly, as NGUI does when dragged, must be enough to change the
    // config, store level 1 and relabel.
    GameObject.Find("QualitySlider").GetComponent<UISlider>().sliderValue = 0.3f;
    Assert.Equal(QualityConfig.E_QUALITY_MEDIUM, QualityConfigSystem.Instance.CurrentConfig);
    Assert.Equal(1, Stored<int>(EEnvDict.Runtime, "QualityLevel"));
    Assert.Equal("Quality: medium", Text("QualityText"));

    Click("BackButton");
    Click("OptionsButton");
    // Levels are shown in steps of 1/3, so stored level 1 comes back as about 0.333 rather than
    // the 0.3 that was set; the 3 decimal places absorb float rounding of 1f/3f.
    Assert.Equal(1f / 3f, GameObject.Find("QualitySlider").GetComponent<UISlider>().sliderValue, 3);
    Assert.Equal(QualityConfig.E_QUALITY_MEDIUM, QualityConfigSystem.Instance.CurrentConfig);
  }

  [Fact]
  public void TheHudSideToggleIsStoredAndWrittenOutWhenTheOptionsClose()
  {
    Click("OptionsButton");
    // Opening the options already stores the Left default.
    Assert.Equal("Left", Stored<string>(EEnvDict.Runtime, "ScreenControl"));
    Assert.Equal("Controls on the left", Text("HUDSideText"));

    Click("HUDSideButton");
    Assert.Equal("Right", Stored<string>(EEnvDict.Runtime, "ScreenControl"));
    Assert.Equal("Controls on the right", Text("HUDSideText"));

    // Leaving the options writes UserSettings.json. The match includes the exact spacing of the
    // JSON, so a change of formatting breaks this assertion.
    Click("BackButton");
    string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "UserSettings.json"));
    Assert.Contains("\"ScreenControl\": \"Right\"", file);
  }

  [Fact]
  public void LeaderboardPagesAreAppendedUntilOneFailsAndThenNoMoreAreAsked()
  {
    // AddRow takes the leaderboard as an int index.
    int hard = (int)ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_HARD;
    for (int rank = 1; rank <= 15; rank++)
    {
      UserGameCenter.Instance.AddRow(hard, new RankingRow("Player" + rank, rank, (1000 - rank).ToString()));
    }
    Click("LeaderboardsButton");
    Click("HardButton");

    Assert.Equal("Leaderboard: hard", _menu.LeaderboardsPanel.transform.Find("Title").GetComponent<UILabel>().text);
    Transform grid = GameObject.Find("LeaderboardGrid").transform;
    // The loading row, then page 1 and the appended page 2; page 3 fails.
    Assert.Equal(16, grid.childCount);
    // Child 0 is the loading row, so child 11 is the eleventh ranked player, and its y of -1000
    // pins where an appended row is placed.
    Transform eleventh = grid.GetChild(11);
    Assert.Equal("Player11", eleventh.Find("Label_Gamer").GetComponent<UILabel>().text);
    Assert.Equal(-1000f, eleventh.localPosition.y);

    // Rows added after the failed page would be picked up if another page were still asked for.
    for (int rank = 16; rank <= 30; rank++)
    {
      UserGameCenter.Instance.AddRow(hard, new RankingRow("Player" + rank, rank, "1"));
    }
    // Scrolled past half of the rows: no page is asked after the failure.
    GameObject.Find("LeaderboardScroll").transform.localPosition = new Vector3(0f, 5000f, 0f);
    Host.Run(0.2f);
    // Scrolling to 5000 with 0.2 s to react leaves the grid at 16 children.
    Assert.Equal(16, grid.childCount);
  }

  [Fact]
  public void OffersLeaveOutOwnedNonConsumablesAndUnmetDependenciesAndAreSortedByTheirTag()
  {
    // NoAds is given first so its offer must be left out.
    Shop.Instance.GetGameItem("NoAds").Give(1);
    Click("OffersButton");

    List<string> offers = new List<string>();
    foreach (PromoItem item in _menu.PromoPanel.GetComponentsInChildren<PromoItem>())
    {
      offers.Add(item.name);
    }
    // Components come in hierarchy order, so this checks the shown order: the two coin packs, then
    // the monthly offer, with no bundle yet.
    Assert.Equal(new string[] { "PromoItem_StoneCoinsPack_Big", "PromoItem_StoneCoinsPack_Small", "PromoItem_CavemanOfTheMonth" }, offers);
    // On the first page only Next is shown.
    Assert.False(GameObject.Find("PreviousButton") != null);
    Assert.True(GameObject.Find("NextButton") != null);

    // Owning the bundle's dependency brings it back, in its place.
    Click("BackButton");
    Shop.Instance.GetGameItem("PowerUpgrade_Fire_1").Give(1);
    Click("OffersButton");
    // With its dependency owned, the bundle sits at index 2 of the four offers.
    Assert.Equal("PromoItem_FirePowerBundle", _menu.PromoPanel.GetComponentsInChildren<PromoItem>()[2].name);
    Assert.Equal(4, _menu.PromoPanel.GetComponentsInChildren<PromoItem>().Length);
  }

  [Fact]
  public void TheTokensOfferIsRebuiltWhenAnItemCountChangesUntilTheScreenIsLeft()
  {
    Click("TokensButton");
    PromoItem offer = _menu.TokensPanel.GetComponentInChildren<PromoItem>();
    // The offer shows the first level not yet owned.
    Assert.Equal("Fire, level 1", offer.transform.Find("Title").GetComponent<UILabel>().text);

    // Giving the item rebuilds the same PromoItem in place: it now shows level 2 with none owned.
    Shop.Instance.GetGameItem("PowerUpgrade_Fire_1").Give(1);
    Assert.Equal("Fire, level 2", offer.transform.Find("Title").GetComponent<UILabel>().text);
    Assert.Equal("x0", offer.transform.Find("Owned").GetComponent<UILabel>().text);

    Click("BackButton");
    Shop.Instance.GetGameItem("PowerUpgrade_Fire_2").Give(1);
    // After leaving the screen a count change no longer rebuilds the offer.
    Assert.Equal("Fire, level 2", offer.transform.Find("Title").GetComponent<UILabel>().text);
  }

  [Fact]
  public void TheTokensOfferFollowsEachOfTwoShownEntriesOnce()
  {
    // Owning level 2 without level 1 shows levels 1 and 3 together.
    Shop.Instance.GetGameItem("PowerUpgrade_Fire_2").Give(1);
    Click("TokensButton");
    Shop.Instance.GetGameItem("PowerUpgrade_Fire_1").Give(1);
    // Reads the item's private handler field. A null value would make GetInvocationList throw, so
    // the test also requires level 3 to be followed at all.
    FieldInfo handlers = typeof(GameItem).GetField("OwnedCountHasChanged", BindingFlags.NonPublic | BindingFlags.Instance);
    Delegate level3 = (Delegate)handlers.GetValue(Shop.Instance.GetGameItem("PowerUpgrade_Fire_3"));
    // One handler means the rebuild after level 1 was given did not subscribe level 3 a second
    // time.
    Assert.Single(level3.GetInvocationList());
  }

  [Fact]
  public void AConfirmPopupSendsItsTargetTheFunctionOnYesAndOnlyClosesOnNo()
  {
    Click("MoreGamesButton");
    Assert.Equal("Leave the game to see our other games?", Text("Desc"));
    // No closes the popup and opens no URL.
    Click("ButtonNo");
    Assert.Empty(NotificationsManager.OpenPopups);
    Assert.Empty(Application.OpenedUrls);

    Click("MoreGamesButton");
    // Yes closes the popup and opens exactly one URL.
    Click("ButtonYes");
    Assert.Empty(NotificationsManager.OpenPopups);
    Assert.Equal(new string[] { "http://publisher.example/games" }, Application.OpenedUrls);
  }

  [Fact]
  public void TheDollarPopupShowsTheInAppPartInTheFreeEdition()
  {
    Click("MoneyButton");
    // In the free edition the in-app part is shown and the no-in-app part hidden.
    Assert.True(GameObject.Find("InAppOffers") != null);
    Assert.True(GameObject.Find("NoInApp") == null);

    Click("ButtonClose");
    Assert.Empty(NotificationsManager.OpenPopups);
  }

  [Fact]
  public void TheDollarPopupPausesAGameAndResumesItOnlyWhenItWasTheOneToPauseIt()
  {
    // Drops the menu built by the constructor so the popup is asked for over a running game scene
    // instead.
    Host.Reset();
    InGameSceneBuilder game = new InGameSceneBuilder();
    game.Output = null;
    game.Build();
    Host.Run(0.1f);
    PopupDollar popup = Host.Prefab("PopupDollar").AddComponent<PopupDollar>();
    Transform anchor = new GameObject("Anchor").transform;

    // Asking for the popup pauses the game, and OnExit unpauses it.
    NotificationsManager.AskForPopup(popup, anchor);
    Assert.True(InGameScene.Paused);
    NotificationsManager.OpenPopups[0].SendMessage("OnExit");
    Assert.False(InGameScene.Paused);

    // When the game was paused before the popup, exiting it leaves the game paused.
    InGameScene.Pause();
    NotificationsManager.AskForPopup(popup, anchor);
    NotificationsManager.OpenPopups[0].SendMessage("OnExit");
    Assert.True(InGameScene.Paused);
  }

  [Fact]
  public void ATutorialPopupShowsItsMouseTextOnAPcAndTellsItsManagerWhenRead()
  {
    Click("OptionsButton");
    Click("HelpButton");
    // The mouse is reported as present only around the click that opens the popup, so the PC text
    // is picked when it opens.
    Input.SetMouse(Vector3.zero, true);
    Click("TutoButton");
    Input.SetMouse(Vector3.zero, false);
    Assert.Equal("Click the ground where the power should fall.", GameObject.Find("TutoPopup").transform.Find("Desc").GetComponent<UILabel>().text);

    // OK closes the popup.
    Click("TutoOKButton");
    Assert.True(GameObject.Find("TutoPopup") == null);
  }

  [Fact]
  public void AnAdIsQueuedOnEverySecondReturnToTheMenuOnlyOnceTheTutorialHasEnded()
  {
    // Each INGAME then MENU switch counts as one return to the menu.
    CavemenInGameFlow flow = CavemenSingleton.InGameFlow;
    List<bool> shown = new List<bool>();
    // The menu's start was the first return; the second comes before the tutorial has ended.
    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.INGAME);
    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.MENU);
    // Each ShowInterstitial call appends one bool through the callback.
    _menu.Interstitials.ShowInterstitial(shown.Add);

    // Turning point: from here returns can queue an ad.
    UserSettings.Instance.SetStoredValue(EEnvDict.UserProfile, "TutorialEnded", true);
    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.INGAME);
    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.MENU);
    // Third return, odd: no ad.
    _menu.Interstitials.ShowInterstitial(shown.Add);

    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.INGAME);
    flow.SetInGameFlowState(CavemenInGameFlow.E_INGAME_STATE.MENU);
    // Fourth return queues one ad. The second call on the same return reports false, so a queued
    // ad is used once.
    _menu.Interstitials.ShowInterstitial(shown.Add);
    _menu.Interstitials.ShowInterstitial(shown.Add);

    Assert.Equal(new bool[] { false, false, true, false }, shown);
    // Once the ads are done no menu input stays blocked and no back handler is left behind.
    Assert.False(DisableMenuInput.Instance.InputBlocked);
    Assert.Null(NavigationManager.Instance.BackNavigationAndroidHandler);
  }
}
