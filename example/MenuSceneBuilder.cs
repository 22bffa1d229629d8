/*
 * Builds the main menu's UI hierarchy under a "UI Root" object whenever the level "MainMenu" is
 * loaded, and fills this builder's public fields with the panels, popup prefabs and managers so
 * that other code can reach them. Register ties the level name to BuildObjects. Build registers
 * and then loads the level, while RegisterLevel only registers it. BuildObjects runs in a fixed
 * order: managers, the popup anchor, the popup prefabs, then every screen panel created empty
 * before any screen content, so that buttons can point at panels whose content comes later. Small
 * helpers make named children and wire NGUI components, setting private fields by name through
 * Host.Set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the menu scene in code, as loading it in Unity would: the managers, the top banner, the
/// panels of the main menu, options (with credits and help), leaderboards, offers, tokens and
/// statistics screens with their widgets, the popups (as prefabs) and InterstitialManager. It is the
/// level "MainMenu": Build registers and loads it; RegisterLevel lets the in-game HUD load it.
/// </summary>
public class MenuSceneBuilder
{
  /// <summary>
  /// The key shared by Register and Build; loading a level under this name runs BuildObjects on the
  /// registered instance.
  /// </summary>
  public const string LevelName = "MainMenu";

  public GameObject Root;
  public Transform PopupAnchor;
  public TopBannerScreenEvents TopBanner;
  public UIPanel MainMenuPanel;
  public UIPanel OptionsPanel;
  public UIPanel CreditsPanel;
  public UIPanel HelpPanel;
  public UIPanel LeaderboardsPanel;
  public UIPanel PromoPanel;
  public UIPanel TokensPanel;
  public UIPanel StatsPanel;
  /// <summary>
  /// Replaced by a new list at each build, so a reference taken from an earlier build keeps that
  /// build's panels.
  /// </summary>
  public List<UIPanel> Screens = new List<UIPanel>();
  /// <summary>
  /// Set in BuildPopups from Host.Prefab objects; the top banner, the main menu and the tokens
  /// screen hand these references to their buttons.
  /// </summary>
  public AbstractValbezoPopup PopupConfirmPrefab;
  public AbstractValbezoPopup PopupConfirmExitGamePrefab;
  public AbstractValbezoPopup PopupDollarPrefab;
  public AbstractValbezoPopup SimpleTextPopupPrefab;
  public InterstitialManager Interstitials;

  /// <summary>
  /// Kept so that BuildTutoPopup, which runs after BuildManagers, can add TutorielPopupManager to
  /// the same object.
  /// </summary>
  private GameObject _managers;

  /// <summary>
  /// Registers the menu as the level "MainMenu" (so LoadingSceneManager.StartLoadingLevel can load it);
  /// the builder returned holds the scene's objects once it is loaded.
  /// </summary>
  public static MenuSceneBuilder RegisterLevel()
  {
    // Only registers: the fields stay unset until something else loads the level, as the in-game
    // HUD's exit does.
    MenuSceneBuilder menu = new MenuSceneBuilder();
    menu.Register();
    return menu;
  }

  /// <summary>
  /// Registers this builder as the level "MainMenu" and loads it; its fields then hold the scene's objects.
  /// </summary>
  public void Build()
  {
    // Registration comes first, because loading by name runs the build method registered under
    // that name.
    Register();
    Application.LoadLevel(LevelName);
  }

  private void Register()
  {
    Application.RegisterLevel(LevelName, BuildObjects);
  }

  private void BuildObjects()
  {
    // A new list rather than Clear, so copies or references handed out by a previous build are not
    // emptied.
    Screens = new List<UIPanel>();
    Root = new GameObject("UI Root");
    Root.AddComponent<UIRoot>();

    BuildManagers();
    // The anchor must exist before BuildTopBanner reads its UIAnchor and before AskPopupButton
    // stores it.
    GameObject anchor = Child(Root, "PopupAnchor");
    anchor.AddComponent<UIAnchor>();
    PopupAnchor = anchor.transform;
    // Popups are built before the screens because BuildTopBanner, BuildMainMenu and BuildTokens
    // pass the prefab fields on; built later, those fields would still be null there.
    BuildPopups();

    // All eight panels exist before any content is built, since switch buttons reference panels
    // filled later (the main menu points at Options, Credits points back at Options). Only
    // MainMenuPanel starts active.
    MainMenuPanel = AddScreen("MainMenuPanel", true);
    OptionsPanel = AddScreen("OptionsPanel", false);
    CreditsPanel = AddScreen("CreditsPanel", false);
    HelpPanel = AddScreen("HelpPanel", false);
    LeaderboardsPanel = AddScreen("LeaderboardsPanel", false);
    PromoPanel = AddScreen("PromoPanel", false);
    TokensPanel = AddScreen("TokensPanel", false);
    StatsPanel = AddScreen("StatsPanel", false);

    // Runs after every AddScreen call, so the banner's copy of Screens holds all eight panels.
    BuildTopBanner();
    BuildMainMenu();
    BuildOptions();
    BuildLeaderboards();
    BuildPromo();
    BuildTokens();
    BuildStats();
    // Last, and needs _managers, which BuildManagers set.
    BuildTutoPopup();
  }

  private void BuildManagers()
  {
    GameObject managers = Child(Root, "Managers");
    _managers = managers;
    // The flow first: InterstitialManager follows its state from Awake. The menu is the flow's MENU state.
    CavemenInGameFlow flow = managers.AddComponent<CavemenInGameFlow>();
    Host.Set(flow, "_startState", CavemenInGameFlow.E_INGAME_STATE.MENU);
    managers.AddComponent<MenuFlow>();
    managers.AddComponent<NavigationManager>();
    managers.AddComponent<MusicManager>();
    managers.AddComponent<AudioManager>();
    managers.AddComponent<QualityConfigSystem>();
    managers.AddComponent<PlayerCardAutoSelection>();
    DisableMenuInput disableInput = managers.AddComponent<DisableMenuInput>();
    // An inactive widget under the root, handed to DisableMenuInput through its private field.
    GameObject blocker = Child(Root, "InputBlocker");
    blocker.AddComponent<UIWidget>();
    blocker.SetActive(false);
    Host.Set(disableInput, "_blocker", blocker);
    Interstitials = managers.AddComponent<InterstitialManager>();
  }

  private void BuildPopups()
  {
    // Each popup's buttons target the popup object itself, so its popup component receives
    // OnClickYes, OnClickNo, OnExit or OnClickOK. Labels given an empty key show no localised
    // text.
    GameObject confirm = Host.Prefab("PopupConfirm");
    PopupConfirm popupConfirm = confirm.AddComponent<PopupConfirm>();
    popupConfirm.titleLabel = Label(confirm, "Title", string.Empty);
    popupConfirm.descLabel = Label(confirm, "Desc", string.Empty);
    // Only the yes button's UIButtonMessage is stored on the popup; the no button is just created.
    popupConfirm.yesButton = Button(confirm, "ButtonYes", confirm, "OnClickYes").GetComponent<UIButtonMessage>();
    Button(confirm, "ButtonNo", confirm, "OnClickNo");
    PopupConfirmPrefab = popupConfirm;

    GameObject exit = Host.Prefab("PopupConfirmExitGame");
    PopupConfirmExitGame popupExit = exit.AddComponent<PopupConfirmExitGame>();
    popupExit.titleLabel = Label(exit, "Title", string.Empty);
    popupExit.descLabel = Label(exit, "Desc", string.Empty);
    Button(exit, "ButtonYes", exit, "OnClickYes");
    Button(exit, "ButtonNo", exit, "OnClickNo");
    PopupConfirmExitGamePrefab = popupExit;

    GameObject dollar = Host.Prefab("PopupDollar");
    PopupDollar popupDollar = dollar.AddComponent<PopupDollar>();
    Label(dollar, "Title", "DollarPopup_Title");
    GameObject inApp = Child(dollar, "InAppOffers");
    Label(inApp, "InAppText", "DollarPopup_InApp");
    GameObject noInApp = Child(dollar, "NoInApp");
    Label(noInApp, "NoInAppText", "DollarPopup_NoInApp");
    // The two groups are handed to PopupDollar, each with its own text label.
    Host.Set(popupDollar, "_inAppGameObject", inApp);
    Host.Set(popupDollar, "_noInAppGameObject", noInApp);
    Button(dollar, "ButtonClose", dollar, "OnExit");
    PopupDollarPrefab = popupDollar;

    GameObject text = Host.Prefab("SimpleTextPopup");
    SimpleTextPopup simpleText = text.AddComponent<SimpleTextPopup>();
    simpleText.titleLabel = Label(text, "Title", string.Empty);
    simpleText.descLabel = Label(text, "Desc", string.Empty);
    Button(text, "ButtonOK", text, "OnClickOK");
    SimpleTextPopupPrefab = simpleText;
  }

  private void BuildTopBanner()
  {
    GameObject banner = Child(Root, "TopBanner");
    TopBanner = banner.AddComponent<TopBannerScreenEvents>();
    // Reads the UIAnchor that BuildObjects added to PopupAnchor, which is why the anchor is built
    // first.
    TopBanner.refAnchorForPopup = PopupAnchor.GetComponent<UIAnchor>();
    Host.Set(TopBanner, "_popupDollar", PopupDollarPrefab);
    GameObject offers = Child(banner, "BannerOffersButton");
    PanelSwitchButton toOffers = offers.AddComponent<PanelSwitchButton>();
    Host.Set(toOffers, "_to", PromoPanel);
    // A copy, so the button keeps these eight panels even when the builder's list is replaced on a
    // later build.
    Host.Set(toOffers, "_screens", new List<UIPanel>(Screens));
    Host.Set(TopBanner, "_offersButton", offers);
    // The click message goes to the banner object, where TopBannerScreenEvents sits.
    Button(banner, "MoneyButton", banner, "OnMoneyClick");
  }

  private void BuildMainMenu()
  {
    GameObject main = MainMenuPanel.gameObject;
    Label(main, "Title", "MainMenu_Title");
    SwitchButton(main, "OptionsButton", MainMenuPanel, OptionsPanel, ETransitionType.RIGHT_TO_LEFT);
    SwitchButton(main, "LeaderboardsButton", MainMenuPanel, LeaderboardsPanel, ETransitionType.RIGHT_TO_LEFT);
    SwitchButton(main, "OffersButton", MainMenuPanel, PromoPanel, ETransitionType.RIGHT_TO_LEFT);
    SwitchButton(main, "TokensButton", MainMenuPanel, TokensPanel, ETransitionType.RIGHT_TO_LEFT);
    SwitchButton(main, "StatsButton", MainMenuPanel, StatsPanel, ETransitionType.RIGHT_TO_LEFT);
    // This child exists before the button just below, whose arguments hold the two localisation
    // keys, then "GetMoreGames" and "OnClick"; PopupButton receives them unchanged in _arguments.
    Child(main, "GetMoreGames").AddComponent<Valbezo.GetMoreGames>();
    AskPopupButton(main, "MoreGamesButton", PopupConfirmPrefab, "MoreGamesPopup_Title", "MoreGamesPopup_Desc", "GetMoreGames", "OnClick");
    AskPopupButton(main, "QuitButton", PopupConfirmExitGamePrefab, "QuitPopup_Title", "QuitPopup_Desc", "QuitButton", "OnPopupClosed");
  }

  private void BuildOptions()
  {
    GameObject options = OptionsPanel.gameObject;
    // The events component sits on the panel object, so the buttons and sliders here send their
    // messages to options, quality controls included.
    OptionsScreenEvents events = options.AddComponent<OptionsScreenEvents>();
    Label(options, "Title", "OptionsMenu_Title");
    Label(options, "MusicText", "OptionsMenu_Music");
    Host.Set(events, "MusicSlide", Slider(options, "MusicSlider", options, "OnSliderMusicChange"));
    Host.Set(events, "_musicOnButton", Button(options, "MusicOnButton", options, "OnMusicOffClick"));
    Host.Set(events, "_musicOffButton", Button(options, "MusicOffButton", options, "OnMusicOffClick"));
    Button(options, "MusicMinusButton", options, "OnMusicMinusClick");
    Button(options, "MusicPlusButton", options, "OnMusicPlusClick");
    Label(options, "SoundText", "OptionsMenu_Sound");
    Host.Set(events, "SoundSlide", Slider(options, "SoundSlider", options, "OnSliderSoundChange"));
    Host.Set(events, "_soundOnButton", Button(options, "SoundOnButton", options, "OnSoundOffClick"));
    Host.Set(events, "_soundOffButton", Button(options, "SoundOffButton", options, "OnSoundOffClick"));
    Button(options, "SoundMinusButton", options, "OnSoundMinusClick");
    Button(options, "SoundPlusButton", options, "OnSoundPlusClick");
    // The container, its slider and its label go to the events component, while the quality
    // buttons still message the options object.
    GameObject quality = Child(options, "QualityContainer");
    Host.Set(events, "_sliderContainerQuality", quality);
    Host.Set(events, "_QualitySlide", Slider(quality, "QualitySlider", options, "OnSliderQualityChange"));
    Host.Set(events, "_QualityText", Label(quality, "QualityText", string.Empty));
    Button(quality, "QualityMinusButton", options, "OnQualityMinusClick");
    Button(quality, "QualityPlusButton", options, "OnQualityPlusClick");
    Host.Set(events, "HUDOrientControlText", Label(options, "HUDSideText", string.Empty));
    Button(options, "HUDSideButton", options, "onClickHudControl");
    Button(options, "SupportButton", options, "OnSupportAMAClick");
    Button(options, "CreditsButton", options, "OnCredits");
    Button(options, "HelpButton", options, "OnHelp");
    Button(options, "BackButton", options, "OnBack");
    // The events component is given the panels it moves between: options, main menu, credits and
    // help.
    Host.Set(events, "_optionsMenu", OptionsPanel);
    Host.Set(events, "_mainMenu", MainMenuPanel);
    Host.Set(events, "_creditsMenu", CreditsPanel);
    Host.Set(events, "_panelHelp", HelpPanel);

    Label(CreditsPanel.gameObject, "Text", "CreditsMenu_Text");
    SwitchButton(CreditsPanel.gameObject, "BackButton", CreditsPanel, OptionsPanel, ETransitionType.RIGHT_TO_LEFT);
    Label(HelpPanel.gameObject, "Text", "HelpMenu_Text");
    // The tutorial button gets its title and description keys through private fields, not through
    // AskPopupButton.
    TutoPopupButton tutoButton = Child(HelpPanel.gameObject, "TutoButton").AddComponent<TutoPopupButton>();
    Host.Set(tutoButton, "_keyLocTitle", "HelpTuto_Title");
    Host.Set(tutoButton, "_keyLocDesc", "HelpTuto_Desc");
    SwitchButton(HelpPanel.gameObject, "BackButton", HelpPanel, OptionsPanel, ETransitionType.LEFT_TO_RIGHT);
  }

  private void BuildLeaderboards()
  {
    GameObject screen = LeaderboardsPanel.gameObject;
    LeaderboardsScreen leaderboards = screen.AddComponent<LeaderboardsScreen>();
    // The key is the prefix joined to the enum member's name, giving
    // "Panel_LeaderboardTitle.E_LEADERBOARD_SURVIVAL_EASY".
    Host.Set(leaderboards, "_Title", Label(screen, "Title", "Panel_LeaderboardTitle." + ELeaderboardsCW.E_LEADERBOARD_SURVIVAL_EASY));
    GameObject scroll = Child(screen, "LeaderboardScroll");
    // The scroll object has its own UIPanel and UIDraggablePanel; the grid under it is handed over
    // separately from the scroll.
    scroll.AddComponent<UIPanel>();
    scroll.AddComponent<UIDraggablePanel>();
    GameObject grid = Child(scroll, "LeaderboardGrid");
    Host.Set(leaderboards, "_SlidingPanel", scroll);
    Host.Set(leaderboards, "_UIGrid", grid.AddComponent<UIGrid>());

    // The row prefab has rank, gamer and score labels with empty keys; the screen gets the prefab
    // object itself.
    GameObject row = Host.Prefab("LeaderboardItem");
    Label(row, "Label_Rank", string.Empty);
    Label(row, "Label_Gamer", string.Empty);
    Label(row, "Label_Score", string.Empty);
    Host.Set(leaderboards, "_LeaderboardsMenuPrefab", row);

    // The three board buttons message the screen object, where LeaderboardsScreen sits.
    Button(screen, "EasyButton", screen, "OnOpenLeaderboardEasy");
    Button(screen, "MediumButton", screen, "OnOpenLeaderboardMedium");
    Button(screen, "HardButton", screen, "OnOpenLeaderboardHard");
    SwitchButton(screen, "BackButton", LeaderboardsPanel, MainMenuPanel, ETransitionType.LEFT_TO_RIGHT);
  }

  private void BuildPromo()
  {
    GameObject screen = PromoPanel.gameObject;
    PromoMenuScreen promo = screen.AddComponent<PromoMenuScreen>();
    Label(screen, "Title", "OffersMenu_Title");
    GameObject view = Child(screen, "PromoView");
    // Nesting is PromoView, then PromoScroll (the draggable panel), then PromoGrid, which is given
    // to the promo screen.
    GameObject scroll = Child(view, "PromoScroll");
    scroll.AddComponent<UIPanel>();
    UIDraggablePanel draggable = scroll.AddComponent<UIDraggablePanel>();
    GameObject grid = Child(scroll, "PromoGrid");
    Host.Set(promo, "_gridPannel", grid.AddComponent<UIGrid>());

    GameObject paging = Child(screen, "PagedButtons");
    // Previous and next send their messages to the paging object itself, where
    // SlidingPanelPagedButtons is, and it scrolls the draggable panel made above.
    SlidingPanelPagedButtons paged = paging.AddComponent<SlidingPanelPagedButtons>();
    Host.Set(paged, "_slidingPanel", draggable);
    Host.Set(paged, "_previousButton", Button(paging, "PreviousButton", paging, "OnPreviousPage"));
    Host.Set(paged, "_nextButton", Button(paging, "NextButton", paging, "OnNextPage"));

    GameObject item = Host.Prefab("PromoItem");
    // Each offer item gets its own UIPanel, a clipping controller for its sliding panel, and drag
    // contents.
    PromoItem promoItem = BuildPromoItem(item);
    item.AddComponent<UIPanel>();
    item.AddComponent<UIPanelWithinSlidingPanelClippingController>();
    item.AddComponent<UIDragPanelContents>();
    Host.Set(promo, "_promoItemPrefab", promoItem);
    SwitchButton(screen, "BackButton", PromoPanel, MainMenuPanel, ETransitionType.LEFT_TO_RIGHT);
  }

  /// <summary>
  /// Shared by the promo prefab and the tokens screen: five empty-key labels plus a separate sprite
  /// prefab whose UISprite is stored.
  /// </summary>
  private PromoItem BuildPromoItem(GameObject item)
  {
    PromoItem promoItem = item.AddComponent<PromoItem>();
    Host.Set(promoItem, "_title", Label(item, "Title", string.Empty));
    Host.Set(promoItem, "_subtitle", Label(item, "SubTitle", string.Empty));
    Host.Set(promoItem, "_description", Label(item, "Description", string.Empty));
    Host.Set(promoItem, "_indexLabel", Label(item, "Index", string.Empty));
    Host.Set(promoItem, "_ownedLabel", Label(item, "Owned", string.Empty));
    GameObject sprite = Host.Prefab("OfferSprite");
    sprite.AddComponent<UISprite>();
    Host.Set(promoItem, "_spritePrefab", sprite.GetComponent<UISprite>());
    return promoItem;
  }

  private void BuildTokens()
  {
    GameObject screen = TokensPanel.gameObject;
    TokensScreen tokens = screen.AddComponent<TokensScreen>();
    Label(screen, "Title", "TokensMenu_Title");
    GameObject offer = Child(screen, "TokenOffer");
    // Here the offer is an object placed in the screen, not a prefab, and the item name is fixed.
    Host.Set(tokens, "_currentItem", BuildPromoItem(offer));
    Host.Set(tokens, "_shopItemName", "PowerUpgrade_Fire_1");
    // Two arguments only: the title and description keys for the simple text popup.
    AskPopupButton(screen, "TokensInfoButton", SimpleTextPopupPrefab, "TokensInfo_Title", "TokensInfo_Desc");
    SwitchButton(screen, "BackButton", TokensPanel, MainMenuPanel, ETransitionType.LEFT_TO_RIGHT);
  }

  private void BuildStats()
  {
    GameObject screen = StatsPanel.gameObject;
    StatistiqueScreen stats = screen.AddComponent<StatistiqueScreen>();
    Label(screen, "Title", "StatsMenu_Title");
    GameObject scroll = Child(screen, "StatsScroll");
    scroll.AddComponent<UIPanel>();
    scroll.AddComponent<UIDraggablePanel>();
    UIGrid grid = Child(scroll, "StatsGrid").AddComponent<UIGrid>();
    // One column with rows 60 units apart, so the third row sits 120 units below the first.
    grid.maxPerLine = 1;
    grid.cellHeight = 60f;
    Host.Set(stats, "_gridPannel", grid);
    Host.Set(stats, "_profilPanel", StatsPanel);

    GameObject row = Host.Prefab("StatItem");
    StatistiqueItem item = row.AddComponent<StatistiqueItem>();
    Host.Set(item, "labelName", Label(row, "Name", string.Empty));
    // The value label starts from the key "0" until the item is filled.
    Host.Set(item, "labelStat", Label(row, "Value", "0"));
    row.AddComponent<UIDragPanelContents>();
    Host.Set(stats, "_statsItemPrefab", row);
    SwitchButton(screen, "BackButton", StatsPanel, MainMenuPanel, ETransitionType.LEFT_TO_RIGHT);
  }

  private void BuildTutoPopup()
  {
    // Created under the root and then switched off; MenuMode.Print finds it with GameObject.Find,
    // which only finds active objects, so it is printed only while shown.
    GameObject popup = Child(Root, "TutoPopup");
    PopupTuto tuto = popup.AddComponent<PopupTuto>();
    // Label returns the UILabel; the popup wants the UILabelValbezo on the same object, hence
    // GetComponent.
    Host.Set(tuto, "_title", Label(popup, "Title", string.Empty).GetComponent<UILabelValbezo>());
    Host.Set(tuto, "_desc", Label(popup, "Desc", string.Empty).GetComponent<UILabelValbezo>());
    Host.Set(tuto, "_background", Child(popup, "Background").AddComponent<UISprite>());
    Host.Set(tuto, "_button", Button(popup, "TutoOKButton", popup, "OnClickOK").GetComponent<UIButton>());
    popup.SetActive(false);
    // The manager sits on the managers object and holds the popup, which stays inactive until
    // shown.
    TutorielPopupManager manager = _managers.AddComponent<TutorielPopupManager>();
    Host.Set(manager, "_popup", tuto);
  }

  private UIPanel AddScreen(string name, bool shown)
  {
    // A root child with a UIPanel, active only when shown is true, appended to Screens in creation
    // order.
    GameObject go = Child(Root, name);
    UIPanel panel = go.AddComponent<UIPanel>();
    go.SetActive(shown);
    Screens.Add(panel);
    return panel;
  }

  private static GameObject Child(GameObject parent, string name)
  {
    GameObject go = new GameObject(name);
    go.transform.parent = parent.transform;
    return go;
  }

  /// <summary>
  /// A label showing the text of its key (none when the key is empty).
  /// </summary>
  private static UILabel Label(GameObject parent, string name, string keyLoc)
  {
    // Each label pairs a UILabel with a UILabelValbezo holding the key; callers get the UILabel.
    GameObject go = Child(parent, name);
    UILabel label = go.AddComponent<UILabel>();
    UILabelValbezo localised = go.AddComponent<UILabelValbezo>();
    Host.Set(localised, "_keyLoc", keyLoc);
    return label;
  }

  /// <summary>
  /// A button whose click sends the function's name to the target.
  /// </summary>
  private static GameObject Button(GameObject parent, string name, GameObject target, string functionName)
  {
    // Returns the object so callers can take its UIButtonMessage or UIButton, or store the object.
    GameObject go = Child(parent, name);
    go.AddComponent<UIButton>();
    UIButtonMessage message = go.AddComponent<UIButtonMessage>();
    message.target = target;
    message.functionName = functionName;
    return go;
  }

  private static UISlider Slider(GameObject parent, string name, GameObject receiver, string functionName)
  {
    // On change the slider sends functionName to the receiver, which may differ from its parent.
    UISlider slider = Child(parent, name).AddComponent<UISlider>();
    slider.eventReceiver = receiver;
    slider.functionName = functionName;
    return slider;
  }

  private static void SwitchButton(GameObject parent, string name, UIPanel from, UIPanel to, ETransitionType transition)
  {
    // The switch button gets no UIButton or UIButtonMessage; only its panels and transition are
    // set.
    PanelSwitchButton button = Child(parent, name).AddComponent<PanelSwitchButton>();
    Host.Set(button, "_from", from);
    Host.Set(button, "_to", to);
    Host.Set(button, "_transition", transition);
  }

  /// <summary>
  /// With params, a caller passing no strings stores an empty array.
  /// </summary>
  private void AskPopupButton(GameObject parent, string name, AbstractValbezoPopup popup, params string[] arguments)
  {
    PopupButton button = Child(parent, name).AddComponent<PopupButton>();
    Host.Set(button, "_popup", popup);
    Host.Set(button, "_anchor", PopupAnchor);
    Host.Set(button, "_arguments", arguments);
  }
}
