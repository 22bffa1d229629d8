/*
 * Runs the in-game HUD. In Awake it registers itself as the scene's HUD instance and subscribes to
 * the static pause, resume and exit-scene events. In Start it subscribes to the score manager's
 * points event, and it undoes these subscriptions when scene exit starts or in OnDestroy. It shows
 * bunker life as a coloured fill, weapon ammo and charge states per input type, score multiplier
 * badges, and floating "+N" labels. Those labels come from pools, fly toward the score or dollar
 * counters, and go back to their pool when the position tween ends. Button handlers pause the game
 * through PanelCommon and open panels through NavigationManager. Layout rectangles come from the
 * root's active height and the HUD camera's aspect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDInGameBFFControl : MonoBehaviour
{
    public Camera Camera_HUD;
    public UIFilledSprite _BunkerLifeSprite;

    public WeaponHUD simpleRifleStuff;
    public WeaponHUD mortarStuff;
    public WeaponHUD machinegunStuff;
    public WeaponHUD napalmStuff;
    public WeaponHUD ShotgunStuff;
    public WeaponHUD grenadeStuff;
    public WeaponHUD flamethrowerStuff;
    public WeaponHUD bombtrailStuff;
    public ScoreHUD scoreHud;

    public UIAnchor refAnchorForPanels;
    public UIWidget RefSpriteForHUDWidth;

    public UIPanel permanentPanel;
    public UIAnchor controlAnchor;

    public UIPanel weaponPanel;
    public UIPanel upgradePanel;
    public UIPanel airSupportPanel;

    public UIPanel bannerTop;
    public UIPanel pausePanel;
    public UIPanel resultScreenPanel;

    public AbstractValbezoPopup PopupConfirmExit;
    public AbstractValbezoPopup medalPopup;

    public UIPanel refPanelForBorderIcons;

    public AbstractValbezoPopup freeAirSupportPopup;
    public GameObject rescueTeamButton;

    [SerializeField]
    private GameObject _victoryPanel;
    private bool _displayingVictoryPanel;

    private static int SAFEMARGINPIXEL = 2;

    private static Bunker BunkerInstance
    {
        get
        {
            return Bunker.Instance;
        }
    }

    public UIRoot HUDRoot
    {
        get
        {
            return _root;
        }
    }

    void Start()
    {
        // ScreenRect and HUDRect both read _root, so this must run before the size ratio below,
        // and those properties cannot be used before Start.
        _root = (UIRoot)FindObjectOfType(typeof(UIRoot));
        _pausePanel = pausePanel;
        _bannerTop = bannerTop;
        _weaponPanel = weaponPanel;
        _airSupportMenuPanel = airSupportPanel;
        // Reference widget width as a fraction of screen width; a scale of 200 on a 1000-wide
        // screen gives 0.2, which HUDRect uses for the HUD strip width.
        _relativeHUDSize = RefSpriteForHUDWidth.cachedTransform.localScale.x / ScreenRect.width;
        // The stored value decides the HUD side through HUDLeft.
        Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.Runtime, "ScreenControl", out _screenControl);
        // Readies the pool that the points handler draws floating score labels from.
        scoreLabelsPool.Start(scoreHud.scorePoint.transform.parent.gameObject, Pool.DeactivateBasicFunction, Pool.ActivateBasicFunction, Pool.DeactivateBasicFunction);
        // Removed again in OnStartExitScene.
        CavemenSingleton.ScoreManagerInstance.PointsHaveBeenEarnedEvent += HandleScoreManagerPointsHaveBeenEarnedEvent;
    }

    public float bunkerLife
    {
        set
        {
            if (_BunkerLifeSprite)
            {
                _BunkerLifeSprite.fillAmount = value;
                // Red is min(1, 2·(1−v)) and green is v: full life gives pure green, 0.5 gives (1,
                // 0.5, 0), and below half red stays at 1 while green fades.
                _BunkerLifeSprite.color = new Color(Mathf.Min(1, (1 - value) * 2), value, 0);
            }
        }
        get
        {
            return 0;
        }
    }

    private bool _bAskForBannerFirstTime = true;

    void OnDestroy()
    {
        // If the exit event has not already run the unsubscriptions, they run here, so the static
        // events keep no handlers on a destroyed object.
        if (_registeredOnExitScene)
        {
            OnStartExitScene();
        }

        // The accessor is static, so after this Instance returns null until another HUD wakes.
        _accessor.DismissAccessor();
        _accessor = null;
    }

    public static HUDInGameBFFControl Instance
    {
        get
        {
            // Null when no accessor is held; otherwise it returns whatever HUD the scene instance
            // currently stores.
            return (null == _accessor) ? null : _accessor.InGameSceneInstance.HudInGameInstance;
        }
    }
    void Awake()
    {
        // Registration happens in Awake, which Unity runs before any Start, so other objects'
        // Start methods can already reach Instance.
        _accessor = InGameScene.GetInGameSceneAccessor();
        _accessor.InGameSceneInstance.HudInGameInstance = this;

        // The air support fill starts empty.
        _airSupportFilledSprite.fillAmount = 0;

        InGameScene.PauseEvent += OnPause;
        InGameScene.ResumeEvent += OnResume;
        InGameScene.StartExitInGameSceneEvent += OnStartExitScene;
        // Tracks whether the scene-event handlers are still attached, for OnDestroy.
        _registeredOnExitScene = true;
    }

    void OnStartExitScene()
    {
        InGameScene.PauseEvent -= OnPause;
        InGameScene.ResumeEvent -= OnResume;
        InGameScene.StartExitInGameSceneEvent -= OnStartExitScene;
        // The score manager can be null by the time the scene exits, so it is checked before
        // detaching.
        if (CavemenSingleton.ScoreManagerInstance != null)
        {
            CavemenSingleton.ScoreManagerInstance.PointsHaveBeenEarnedEvent -= HandleScoreManagerPointsHaveBeenEarnedEvent;
        }
        _registeredOnExitScene = false;
    }

    UIRoot _root;
    // Update is called once per frame
    void Update()
    {
    }

    private int _scoreTweenOffsetCounter = 0;
    private int _dollarTweenOffsetCounter = 0;

    public List<Vector3> scoreTweenStartPositionOffsets;
    public Vector3 scoreTweenOffset;
    public List<Vector3> dollarTweenStartPositionOffsets;
    public Vector3 dollarTweenOffset;

    public Pool scoreLabelsPool;
    public Pool coinLabelsPool;

    void DisableAWeaponHud(WeaponHUD weaponHUD)
    {
        // Each part is tested on its own, so a WeaponHUD with some elements unassigned is still
        // handled.
        if (weaponHUD.AmmoCount) weaponHUD.AmmoCount.enabled = false;
        if (weaponHUD.WeaponActive) weaponHUD.WeaponActive.enabled = false;
        if (weaponHUD.WeaponInactive) weaponHUD.WeaponInactive.enabled = false;
        if (weaponHUD.WeaponLoadingBar) weaponHUD.WeaponLoadingBar.enabled = false;
        if (weaponHUD.WeaponLoadingBarBackground) weaponHUD.WeaponLoadingBarBackground.enabled = false;
    }

    public void HideAWeaponHud(AbstractWeapon.EWeaponType eWeaponType)
    {
        // Weapon types not listed here leave the HUD unchanged.
        switch (eWeaponType)
        {
            case AbstractWeapon.EWeaponType.E_TAP:
                DisableAWeaponHud(_tapweaponStuff);
                break;
            case AbstractWeapon.EWeaponType.E_LONGPRESS:
                DisableAWeaponHud(_longpressweaponStuff);
                break;
            case AbstractWeapon.EWeaponType.E_DOUBLELONGPRESS:
                DisableAWeaponHud(_doublelongpressweaponStuff);
                break;
            case AbstractWeapon.EWeaponType.E_DOUBLEFINGERSLIDE:
                DisableAWeaponHud(_doubleslideweaponStuff);
                break;
        }
    }

    UIPanel _weaponPanel;
    WeaponHUD _tapweaponStuff;
    WeaponHUD _doublelongpressweaponStuff;
    UISprite[] _simpleRifleNoBulletArray;
    UISprite[] _simpleRifleBulletArray;
    UISprite[] _mortarBulletArray;
    UISprite[] _mortarNoBulletArray;
    UISprite[] _machinegunBulletArray;
    UISprite[] _machinegunNoBulletArray;

    WeaponHUD _longpressweaponStuff;

    WeaponHUD _doubleslideweaponStuff;

    UIPanel _airSupportMenuPanel;
    [SerializeField]
    private UIFilledSprite _airSupportFilledSprite;
    UIPanel _bannerTop;
    UIPanel _pausePanel;
    UIPanel _resultScreenPanel;
    bool _panelPause = false;

    public UIButton AirSupportButton;

    private void ResetMachineGunAdapter(int currentNbShell, int maxNbShell)
    {
        // Ignores both arguments and rereads the magazine of the equipped weapon.
        ResetMachineGun();
    }

    private bool hasAtLeastOneAirSupport()
    {
        // With no shop, air support is treated as available.
        if (null == Valbezo.Shop.Instance)
        {
            Debug.Log("No shop, can't determine airsupport number");
            return true;
        }

        // True as soon as any one of the five items exists and is owned; the later lookups are
        // then skipped.
        return ShopItemExistAndIsOwned(StaticGameData.airSupportAmmoRecovery) ||
        ShopItemExistAndIsOwned(StaticGameData.airSupportAreaBombing) ||
        ShopItemExistAndIsOwned(StaticGameData.airSupportFieldRepair) ||
        ShopItemExistAndIsOwned(StaticGameData.airSupportSupplies) ||
        ShopItemExistAndIsOwned(StaticGameData.airSupportIncendiaryBombing);
    }

    private static bool ShopItemExistAndIsOwned(string shopItemName)
    {
        Valbezo.GameItem GI = Valbezo.Shop.Instance.GetGameItem(shopItemName);
        return (null != GI && GI.IsOwned);
    }

    void ResetMachineGun()
    {
        // Pushes the equipped weapon's magazine state through the same handler that shell-change
        // updates use.
        AbstractWeapon aw = AbstractWeapon.GetInstance(MissionVariables.EquippedDoubleLongPressWeapon);
        AbstractMagazine magazine = aw.Magazine;
        OnDoubleLongPressWeaponShellChanged(magazine.magazineProperties.currentNbShells, magazine.magazineProperties.maxShells);
    }

    private void ResetSimpleRifleAdapter(GameObject go)
    {
        // Ignores the GameObject argument.
        ResetSimpleRifle();
    }

    void ResetSimpleRifle()
    {
        AbstractWeapon aw = AbstractWeapon.GetInstance(MissionVariables.EquippedTapWeapon);
        AbstractMagazine magazine = aw.Magazine;
        OnTapWeaponShellChanged(magazine.magazineProperties.currentNbShells, magazine.magazineProperties.maxShells);
    }

    void HandleScoreManagerMultiplierHasChangedEvent(int oldMultiplier, int newMultiplier)
    {
        // The combo group is shown only for multipliers 2 to 5 inclusive.
        if (2 <= newMultiplier && 5 >= newMultiplier)
        {
            scoreHud.multiplierCombo.gameObject.SetActive(true);
        }
        else
        {
            scoreHud.multiplierCombo.gameObject.SetActive(false);
        }

        // At most one badge is active; for 1, 6 or any other value outside 2 to 5, all four are
        // hidden.
        switch (newMultiplier)
        {
            case 2:
                scoreHud.multiplier2.gameObject.SetActive(true);
                scoreHud.multiplier3.gameObject.SetActive(false);
                scoreHud.multiplier4.gameObject.SetActive(false);
                scoreHud.multiplier5.gameObject.SetActive(false);
                break;
            case 3:
                scoreHud.multiplier2.gameObject.SetActive(false);
                scoreHud.multiplier3.gameObject.SetActive(true);
                scoreHud.multiplier4.gameObject.SetActive(false);
                scoreHud.multiplier5.gameObject.SetActive(false);
                break;
            case 4:
                scoreHud.multiplier2.gameObject.SetActive(false);
                scoreHud.multiplier3.gameObject.SetActive(false);
                scoreHud.multiplier4.gameObject.SetActive(true);
                scoreHud.multiplier5.gameObject.SetActive(false);
                break;
            case 5:
                scoreHud.multiplier2.gameObject.SetActive(false);
                scoreHud.multiplier3.gameObject.SetActive(false);
                scoreHud.multiplier4.gameObject.SetActive(false);
                scoreHud.multiplier5.gameObject.SetActive(true);
                break;
            default:
                scoreHud.multiplier2.gameObject.SetActive(false);
                scoreHud.multiplier3.gameObject.SetActive(false);
                scoreHud.multiplier4.gameObject.SetActive(false);
                scoreHud.multiplier5.gameObject.SetActive(false);
                break;
        }
    }
    void HandleScoreManagerPointsHaveBeenEarnedEvent(int nbPoints, int currentMultipler, Hittable deadObject)
    {
        UILabel scoreLabel = scoreHud.scorePoint;
        // The fixed label shows the manager's running total, while nbPoints only goes on the
        // floating label.
        scoreLabel.text = CavemenSingleton.ScoreManagerInstance.NbPoints.ToString();

        GameObject instance = scoreLabelsPool.GetInstance();

        // With no pooled instance, only the total updates.
        if (instance != null)
        {
            instance.transform.localScale = new Vector3(60, 60, 1); // invert parent scale

            TweenAlpha tweenAlpha = instance.GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                // Reset before Play, so a reused pooled label restarts each tween from its start.
                tweenAlpha.Reset();
                tweenAlpha.Play(true);
            }

            TweenScale tweenScale = instance.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.Reset();
                tweenScale.Play(true);
            }

            TweenPosition tweenPosition = instance.GetComponent<TweenPosition>();
            if (tweenPosition != null)
            {
                tweenPosition.Reset();
                // The finish callback is looked up by this method name string, so renaming
                // ScoreCountTweenFinished requires changing this string too.
                tweenPosition.callWhenFinished = "ScoreCountTweenFinished";
                tweenPosition.eventReceiver = this.gameObject;

                // Start offsets are used in rotation, since the counter is post-incremented modulo
                // the count: with three offsets, calls use 0, 1, 2, 0 and so on. An empty list
                // makes the modulo divide by zero.
                Vector3 offsetFrom =
                    scoreTweenStartPositionOffsets[_scoreTweenOffsetCounter++ % scoreTweenStartPositionOffsets.Count];

                // The label starts shifted by the rotating offset and ends at the score label plus
                // the shared offset.
                tweenPosition.from = scoreHud.scorePoint.transform.localPosition + scoreTweenOffset + offsetFrom;
                tweenPosition.to = scoreHud.scorePoint.transform.localPosition + scoreTweenOffset;
                tweenPosition.Play(true);
            }

            instance.GetComponent<UILabel>().text = "+" + nbPoints;
        }
    }
    void ScoreCountTweenFinished(UITweener tweener)
    {
        // Only the position tween is wired to this, so the label returns to the pool when its
        // movement ends.
        scoreLabelsPool.DisposeInstance(tweener.gameObject);
    }

    void HandleScoreManagerDollarsHaveBeenEarnedEvent(int nbDollars, Crate sender)
    {
        // Follows the same steps as the points handler, but it does not update any dollar total
        // label.
        GameObject instance = coinLabelsPool.GetInstance();
        if (instance != null)
        {
            instance.transform.localScale = new Vector3(60, 60, 1); // invert parent scale

            TweenAlpha tweenAlpha = instance.GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.Reset();
                tweenAlpha.Play(true);
            }

            TweenScale tweenScale = instance.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.Reset();
                tweenScale.Play(true);
            }

            TweenPosition tweenPosition = instance.GetComponent<TweenPosition>();
            if (tweenPosition != null)
            {
                tweenPosition.Reset();
                tweenPosition.callWhenFinished = "CoinCountTweenFinished";
                tweenPosition.eventReceiver = this.gameObject;

                // Uses its own counter, so dollar offsets rotate independently of score offsets.
                Vector3 offsetFrom = dollarTweenStartPositionOffsets[_dollarTweenOffsetCounter++ % dollarTweenStartPositionOffsets.Count];

                tweenPosition.from =
                    scoreHud.dollarAmount.transform.localPosition + dollarTweenOffset +
                    offsetFrom;
                tweenPosition.to = scoreHud.dollarAmount.transform.localPosition + dollarTweenOffset;
                tweenPosition.Play(true);
            }

            instance.GetComponent<UILabel>().text = "+" + nbDollars;
        }
    }

    void CoinCountTweenFinished(UITweener tweener)
    {
        coinLabelsPool.DisposeInstance(tweener.gameObject);
    }

    void OnTapWeaponShellChanged(int nb, int max)
    {
        // The simple rifle shows no count, and the method returns before the icon toggling, so its
        // icons are left as they were.
        if (MissionVariables.EquippedTapWeapon == AbstractWeapon.EWeapon.E_SIMPLERIFLE)
        {
            _tapweaponStuff.AmmoCount.text = string.Empty;
            return;
        }

        _tapweaponStuff.AmmoCount.text = "x" + nb.ToString();

        // An empty weapon shows the inactive icon; any remaining shell shows the active one.
        if (nb == 0)
        {
            _tapweaponStuff.WeaponActive.enabled = false;
            _tapweaponStuff.WeaponInactive.enabled = true;
        }
        else
        {
            _tapweaponStuff.WeaponActive.enabled = true;
            _tapweaponStuff.WeaponInactive.enabled = false;
        }
    }

    void OnTapWeaponCooldownProgress(float percent)
    {
    }

    void OnLongPressWeaponShellChanged(int nb, int max)
    {
        _longpressweaponStuff.AmmoCount.text = "x" + nb.ToString();

        if (nb == 0)
        {
            _longpressweaponStuff.WeaponActive.enabled = false;
            _longpressweaponStuff.WeaponInactive.enabled = true;
        }
        else
        {
            _longpressweaponStuff.WeaponActive.enabled = true;
            _longpressweaponStuff.WeaponInactive.enabled = false;
        }
    }

    void OnLongPressWeaponCooldownProgress(float ratio)
    {
    }

    void OnDoubleLongPressWeaponShellChanged(int nb, int max)
    {
        // Float casts give a fraction, so 15 of 60 shells fill a quarter of the bar.
        _doublelongpressweaponStuff.WeaponLoadingBar.fillAmount = (float)nb / (float)max;

        if (nb == 0)
        {
            _doublelongpressweaponStuff.WeaponActive.enabled = false;
            _doublelongpressweaponStuff.WeaponInactive.enabled = true;
        }
        else
        {
            _doublelongpressweaponStuff.WeaponActive.enabled = true;
            _doublelongpressweaponStuff.WeaponInactive.enabled = false;
        }
    }


    void OnDoubleLongPressWeaponCooldownProgress(float ratio)
    {
    }

    void OnDoubleSlideWeaponShellChanged(int nb, int max)
    {
        {
            _doubleslideweaponStuff.WeaponLoadingBar.fillAmount = (float)nb / (float)max;

            // Falling below full switches to the inactive icon, but reaching full does not switch
            // back here; only OnDoubleSlideCooldownProgress re-enables the active icon.
            if (_doubleslideweaponStuff.WeaponLoadingBar.fillAmount < 1f)
            {
                _doubleslideweaponStuff.WeaponActive.enabled = false;
                _doubleslideweaponStuff.WeaponInactive.enabled = true;
            }
        }
    }

    void OnDoubleSlideCooldownProgress(float percent)
    {
        // Used directly as the fill fraction and compared with 1, so it is read as a 0 to 1 value.
        _doubleslideweaponStuff.WeaponLoadingBar.fillAmount = percent;

        if (_doubleslideweaponStuff.WeaponLoadingBar.fillAmount < 1f)
        {
            _doubleslideweaponStuff.WeaponActive.enabled = false;
            _doubleslideweaponStuff.WeaponInactive.enabled = true;
        }
        else
        {
            _doubleslideweaponStuff.WeaponActive.enabled = true;
            _doubleslideweaponStuff.WeaponInactive.enabled = false;
        }
    }

    public Rect ScreenRect
    {
        get
        {
            // Centred on the origin with width equal to active height times aspect: a height of
            // 640 and aspect 1.5 give x −480, y −320, size 960 × 640.
            return new Rect(-_root.activeHeight * Camera_HUD.aspect * 0.5f, -_root.activeHeight * 0.5f, _root.activeHeight * Camera_HUD.aspect, _root.activeHeight);
        }
    }

    public Rect HUDRect
    {
        get
        {
            float width = _root.activeHeight * Camera_HUD.aspect;
            // A full-height strip of the screen at the left or right edge. With width 960 and
            // ratio 0.2 the strip is 192 wide, at x −480 on the left or x 288 on the right.
            return new Rect(HUDLeft ? -width * 0.5f : width * 0.5f - _relativeHUDSize * width, -_root.activeHeight * 0.5f, _relativeHUDSize * width, _root.activeHeight);
        }
    }

    public bool HUDLeft
    {
        get
        {
            // Any value other than "Right", including null, places the HUD on the left.
            return _screenControl != "Right";
        }
    }

    public void OnPause()
    {
        // GetComponentsInChildren without arguments returns only active children, so buttons
        // inactive at pause time are not disabled.
        foreach (UIButton button in permanentPanel.GetComponentsInChildren<UIButton>())
        {
            button.isEnabled = false;
        }
    }

    public void OnResume()
    {
        foreach (UIButton button in permanentPanel.GetComponentsInChildren<UIButton>())
        {
            button.isEnabled = true;
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Sending the app to the background during play opens the pause menu unless the game is
        // already paused.
        if (pause && !InGameScene.Paused)
        {
            PauseButtonClick();
        }
    }

    private float _highscoreTime;
    private bool _highscoreBeaten;
    private float _relativeHUDSize;

    void OnBunkerHitPointChanged(Hittable obj)
    {
        // Float division gives the 0 to 1 fill that the bunkerLife setter expects.
        bunkerLife = (float)obj.hitPointProperties.hitPoint / (float)obj.hitPointProperties.maxHitPoint;
    }

    private void HandleRescueTeamHasStartedEvent(bool bVictory, WaveManager.MissionDescription missionDescription)
    {
        AskTopBanner();

        rescueTeamButton.gameObject.SetActive(true);
        // The rescue button appears with a full fill.
        rescueTeamButton.GetComponentInChildren<UIFilledSprite>().fillAmount = 1;
    }

    public void EndRescueTeam()
    {
        NavigationManager.SetActiveState(_bannerTop.transform, false);
    }

    private bool _registeredOnExitScene;
    private static InGameScene.InGameSceneAccessor _accessor;
    string _screenControl;

    public void onAskZoom()
    {
        GameObject cameraR = CavemenSingleton.CameraControllerInstance.gameObject;
        TouchInputController touchController = cameraR.GetComponent<TouchInputController>();

        touchController.ToggleZoom();
    }

    void AskTopBanner()
    {
        NavigationManager.SetActiveState(_bannerTop.transform, true);

        // The popup anchor is assigned only on the first banner request; later calls only show the
        // banner.
        if (_bAskForBannerFirstTime)
        {
            _bAskForBannerFirstTime = false;

            _bannerTop.GetComponent<TopBannerScreenEvents>().refAnchorForPopup = refAnchorForPanels;
        }
    }

    public void PauseButtonClick()
    {
        // Pausing is refused while the rescue team button is shown.
        if (false == rescueTeamButton.gameObject.activeInHierarchy)
        {
            PanelCommon();
            NavigationManager.LaunchSwitchStatic(null, _pausePanel);
        }
    }

    public void BunkerLifeButtonClick()
    {
        if (!CavemenSingleton.WaveManagerInstance.MissionIsFinished)
        {
            GameObject cameraR = CavemenSingleton.CameraControllerInstance.gameObject;
            TouchInputController touchController = cameraR.GetComponent<TouchInputController>();

            // The camera moves to the bunker only while the mission is unfinished and the game
            // reports in-game.
            if (ValbezoGame.IsInGame())
            {
                touchController.GoTo(Bunker.Instance.transform.position);
            }
        }
    }

    void PanelCommon()
    {
        // Every panel-opening path runs through here: hide the victory panel, pause the scene and
        // show the top banner.
        _victoryPanel.SetActive(false);
        _panelPause = true;
        InGameScene.Pause();
        AskTopBanner();
    }

    public void AirSupportButtonClick()
    {
        // No menu opens after the mission ends, with no air support manager, or while an air
        // support is launched or waiting.
        if (CavemenSingleton.WaveManagerInstance.MissionIsFinished ||
            null == AirSupportManager.Instance ||
                AirSupportManager.Instance.LaunchedOrWaiting == true)
        {
            return;
        }

        PanelCommon();
        NavigationManager.LaunchSwitchStatic(null, _airSupportMenuPanel);
    }

    public void ConfirmExit()
    {
        // Title key, description key, this object's name and the name of PrematuredMissionFinish,
        // all passed with the popup.
        string[] argv = {
							"ExitConfirmPopup_Title" , 
							"ExitConfirmPopup_Desc" , 
							this.name ,
							"PrematuredMissionFinish"
						};

        NotificationsManager.AskForPopup(PopupConfirmExit, refAnchorForPanels.transform, argv);
    }

    public void ExitToMenu()
    {
        LoadingSceneManager.StartLoadingLevel("MainMenu");
    }

    public void OnWeaponMenuButtonClick()
    {
        if (CavemenSingleton.WaveManagerInstance.MissionIsFinished ||
            (false == TutoManager.TutoDeactivated && false == TutoManager.HasUpgradedRifle))
        {
            return;
        }

        PanelCommon();
        NavigationManager.LaunchSwitchStatic(null, _weaponPanel);
    }

    void PrematuredMissionFinish()
    {
        // Closes the pause panel before the mission is surrendered.
        NavigationManager.SetActiveState(_pausePanel.transform, false);
        CavemenSingleton.WaveManagerInstance.SurrenderMission();
    }

    void DisplayResultScreen(bool bVictory, WaveManager.MissionDescription missionDescription)
    {
        PanelCommon();
        NavigationManager.LaunchSwitchStatic(null, _resultScreenPanel, ETransitionType.INSTANT);

        // Places the result panel at the centre with a z offset of −0.5.
        _resultScreenPanel.transform.localPosition = new Vector3(0, 0, -0.5f);
    }

    private void DisplayVictoryIfVictory(bool bVictory, WaveManager.MissionDescription missionDescription)
    {
        // Shown only for a victory, and only when a victory panel is assigned.
        if (bVictory && (null != _victoryPanel))
        {
            _displayingVictoryPanel = true;
            _victoryPanel.SetActive(true);
        }
    }
}
