using UnityEngine;
using System.Collections.Generic;
using Valbezo.Game;
using Valbezo;

/// <summary>
/// Send stats to analytics when events like buying or killing happen
/// </summary>
public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Holds the kill counter object; its Handler feeds EnnemiesKilled after each kill has been
    /// counted.
    /// </summary>
    private StatsEnnemiesKilled ennemiesKilled;

    /// <summary>
    /// Continues used in the current run: ContinueHasBeenUsed adds one, OnChangedState resets it
    /// when the in-game flow becomes DISABLED, and EndGameInfo reports it.
    /// </summary>
    private int _nbUsedContinues;

    /// <summary>
    /// All subscriptions are made here; OnDestroy removes those that outlive the scene.
    /// </summary>
    void Start()
    {
        // The counter must exist before its Handler can be subscribed on the next line.
        ennemiesKilled = new StatsEnnemiesKilled();
        ennemiesKilled.Handler += EnnemiesKilled;

        // UGC event
        UserGameCenter.onAchievementUnlocked += OnAchievementCompletedEvent;
        WatchVideo.OnFreeCoinOfferReceived += OnFreeCoinOfferReceivedEvent;
        
        // End mission
		WaveManager.MissionHasFinishedEvent += EndMission;

        // Contine
        WaveManager.ContinueHasBeenUsedEvent += ContinueHasBeenUsed;

        Valbezo.GetMoreGames.OnGetMoreGamesClicked += OnGetMoreGamesClicked;

        CavemenSingleton.InGameFlow.InGameFlowHasChangeState += OnChangedState;

        // TUTO
        TutoPopupsManager.OnFinishTuto += OnEndTuto;

        // Register shop events
        foreach(var itAssetSectionName in Valbezo.Shop.Instance.ShopEntryNames){
            // One subscription per shop entry, so a completed purchase of any entry reaches
            // ShopEntryPurchaseCompleted with that entry's name.
            Valbezo.Shop.Instance.GetShopEntry(itAssetSectionName).PurchaseCompleted += ShopEntryPurchaseCompleted;
        }

        PauseCavemenScreen.OnTryAgainClicked += OnTryAgainClicked;
        PauseCavemenScreen.OnBackToMenuClicked += OnBackToMenuClicked;
    }

    /// <summary>
    /// The in-game scene is built again for each mission, while the static events and the shop
    /// stay: without this, each old manager would log every event once more.
    /// </summary>
    void OnDestroy()
    {
        UserGameCenter.onAchievementUnlocked -= OnAchievementCompletedEvent;
        WatchVideo.OnFreeCoinOfferReceived -= OnFreeCoinOfferReceivedEvent;
        WaveManager.MissionHasFinishedEvent -= EndMission;
        WaveManager.ContinueHasBeenUsedEvent -= ContinueHasBeenUsed;
        Valbezo.GetMoreGames.OnGetMoreGamesClicked -= OnGetMoreGamesClicked;
        TutoPopupsManager.OnFinishTuto -= OnEndTuto;
        foreach(var itAssetSectionName in Valbezo.Shop.Instance.ShopEntryNames){
            Valbezo.Shop.Instance.GetShopEntry(itAssetSectionName).PurchaseCompleted -= ShopEntryPurchaseCompleted;
        }
        PauseCavemenScreen.OnTryAgainClicked -= OnTryAgainClicked;
        PauseCavemenScreen.OnBackToMenuClicked -= OnBackToMenuClicked;
    }

    /// <summary>
    /// Only the DISABLED state matters here; other states leave the continue count unchanged.
    /// </summary>
    private void OnChangedState(CavemenInGameFlow.E_INGAME_STATE newState)
    {
        if (newState == CavemenInGameFlow.E_INGAME_STATE.DISABLED)
            _nbUsedContinues = 0;
    }

	/// <summary>
	/// Computed anew for each event, so it reflects the deck at that moment, e.g. passive score 12
	/// plus power score 30 gives "42".
	/// </summary>
	private string GetPlayerDeckValue()
	{
		return (CavemenSingleton.PlayerCardAutoSelection.GetPassiveCardsScore() + CavemenSingleton.PlayerCardAutoSelection.GetPowerCardsScore()).ToString();
	}


    /// <summary>
    /// StatsEnnemiesKilled has already stored the kill, so the count read here includes it. A log
    /// happens on each multiple of 100: a stored 99 becomes 100, this reads 100, and 100 % 100 == 0
    /// logs the event. The next log comes at 200. The type is flattened again so the switch only
    /// needs the six base types.
    /// </summary>
    private void EnnemiesKilled(IEventAnalyzerCaveman sender, EventData data)
    {
        PowerKillEventData eventData = (PowerKillEventData)data;
        Character.ECharacterType type = StatsEnnemiesKilled.FlattenCharacterType(eventData.CharacType);
        string typeName = type.ToString();

        int numberOfKilledEntityOfType = 0;
        Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, typeName + "_killed", out numberOfKilledEntityOfType);

		
		Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
		nameValuePairs.Add("PlayerDeckValue", GetPlayerDeckValue());
        switch (type)
        {
            case Character.ECharacterType.E_BASIC_FIGHTER:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100BasicFighter", nameValuePairs);
                break;
            case Character.ECharacterType.E_BASIC_BOMBER:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100BasicBomber", nameValuePairs);
                break;
            case Character.ECharacterType.E_BASIC_KAMIKAZE:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100BasicKamikaze", nameValuePairs);
                break;
            case Character.ECharacterType.E_HEAVY_BOMBER:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100HeavyBomber", nameValuePairs);
                break;
            case Character.ECharacterType.E_LONG_FIGHTER:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100LongFighter", nameValuePairs);
                break;
            case Character.ECharacterType.E_SPEEDY_KAMIKAZE:
                if (numberOfKilledEntityOfType % 100 == 0)
					Analytics.instance.LogEvent("statsKilled100SpeedyKamikaze", nameValuePairs);
                break;
        }
    }

    /// <summary>
    /// The event name carries the id, e.g. id 7 gives "statsAchievement7Complete".
    /// </summary>
    private void OnAchievementCompletedEvent(int achievementID)
    {
		Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
		nameValuePairs.Add("PlayerDeckValue", GetPlayerDeckValue());
		Analytics.instance.LogEvent("statsAchievement" + achievementID + "Complete", nameValuePairs);
    }

    /// <summary>
    /// Persistent count of in-app purchases; the getter returns 0 when no value is stored, and the
    /// setter writes straight to storage, so NumberOfIAPBought++ is a read followed by a write.
    /// </summary>
    private int NumberOfIAPBought
    {
        get
        {
            int bought = 0;
            if(!Valbezo.Game.UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_SETTINGS, "numberOfIapBought", out bought))
            {
                return 0;
            }

            return bought;
        }
        set
        {
            Valbezo.Game.UserSettings.Instance.SetStoredValue(EEnvDict.SAVE_SETTINGS, "numberOfIapBought", value);
        }
    }

    /// <summary>
    /// For in-app entries, the "unique paying user" check must come before the increment. On a
    /// first purchase the stored count 0 logs iapUniquePayingUser, then becomes 1, iapPurchaseAny
    /// is sent with a total of "1", and IsFirstPurchase is "True". Every purchase then logs one
    /// event named after the entry, prefixed "iapPurchase" or "contentItemPurchase".
    /// </summary>
    private void ShopEntryPurchaseCompleted(string inAppName, Valbezo.PrivateShopInternalFacade.EPurchaseResult result)
    {
        Valbezo.ShopEntry shopEntry = Valbezo.Shop.Instance.GetShopEntry(inAppName);
        Dictionary<string ,string> nameValuePairs = new Dictionary<string, string>();
        string eventName;

        if (shopEntry.IsShopInApp)
        {
            if(NumberOfIAPBought == 0)
            {
                Dictionary<string, string> firstPurchaseNameValuePair = new Dictionary<string, string>();
                firstPurchaseNameValuePair.Add("PlayerDeckValue", GetPlayerDeckValue());
                firstPurchaseNameValuePair.Add("NameOfIAPBought", shopEntry.Name);
                Analytics.instance.LogEvent("iapUniquePayingUser", firstPurchaseNameValuePair);
            }

            eventName = "iapPurchase" + shopEntry.Name;

            NumberOfIAPBought++;

            Dictionary<string, string> iapPurchaseAnyNameValuePair = new Dictionary<string, string>();
			iapPurchaseAnyNameValuePair.Add("PlayerDeckValue", GetPlayerDeckValue());
            iapPurchaseAnyNameValuePair.Add("TotalNumberOfIAPPurchases", NumberOfIAPBought.ToString());
            // After the increment the count equals 1 only when it was 0 before, so this flags the
            // first purchase.
            nameValuePairs.Add("IsFirstPurchase", (NumberOfIAPBought == 1).ToString());
            Analytics.instance.LogEvent("iapPurchaseAny", iapPurchaseAnyNameValuePair);
        }
        else
        {
            eventName = "contentItemPurchase" + shopEntry.Name;
        }
		nameValuePairs.Add("PlayerDeckValue", GetPlayerDeckValue());
        Analytics.instance.LogEvent(eventName, nameValuePairs);
    }

    private void OnFreeCoinOfferReceivedEvent(int amount)
    {
        int totalNumberOfFreeTransactions = 0;
        int totalCoinsEarnedInFreeTransactions = 0;
        // Each total falls back to 0 when nothing is stored under its key; the received amount is
        // sent as CoinsEarned.
        if(!Valbezo.Game.UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_SETTINGS, "totalNumberOfFreeTransactions", out totalNumberOfFreeTransactions))
        {
            totalNumberOfFreeTransactions = 0;
        }

        if (!Valbezo.Game.UserSettings.Instance.GetStoredValue(EEnvDict.SAVE_SETTINGS, "totalNumberOfCoinsEarnedInFreeTransactions", out totalCoinsEarnedInFreeTransactions))
        {
            totalCoinsEarnedInFreeTransactions = 0;
        }

        Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
		nameValuePairs.Add("PlayerDeckValue", GetPlayerDeckValue());
        nameValuePairs.Add("CoinsEarned", amount.ToString());
        nameValuePairs.Add("TotalCoinsEarnedInFreeTransaction", totalCoinsEarnedInFreeTransactions.ToString());
        nameValuePairs.Add("TotalFreeCoinsTransaction", totalNumberOfFreeTransactions.ToString());

        Analytics.instance.LogEvent("iapFreeCoinOfferPurchase", nameValuePairs);
    }

    private void ContinueHasBeenUsed()
    {
        _nbUsedContinues++;
    }

    /// <summary>
    /// Captures the run's coins, score, mission time, continues and games played at the moment of
    /// the call. It is shared by mission end and both pause-menu exits.
    /// </summary>
    private Dictionary<string, string> EndGameInfo()
    {
        int numberOfGamesPlayed;
        // The games played count is read from the "Achievement_TotalGamePlayed" key.
        Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_SETTINGS, "Achievement_TotalGamePlayed", out numberOfGamesPlayed);

        return new Dictionary<string, string>
        {
			{"PlayerDeckValue", GetPlayerDeckValue()}, 
            { "CoinsInGame", CavemenSingleton.StoneCoinsTokenManager.LevelStoneCoins.ToString()}, 
            { "ScoreInGame", CavemenSingleton.ScoreManagerInstance.NbPoints.ToString()}, 
            { "TimeInGame", CavemenSingleton.ScoreManagerInstance.MissionTime.ToString()},
            { "ContinuesUsed", _nbUsedContinues.ToString()},
            { "GamesPlayed", numberOfGamesPlayed.ToString() }
        };
    }

    private void EndMission(bool bVictory, WaveManager.EDifficulty difficulty)
    {
        // A victory and a defeat are logged under their own event names; difficulty is not sent.
        Analytics.instance.LogEvent(bVictory ? "gameplayWinGame" : "gameplayLoseGame", EndGameInfo());
    }

    private void OnGetMoreGamesClicked()
    {
		Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
		nameValuePairs.Add("PlayerDeckValue", GetPlayerDeckValue());

		Analytics.instance.LogEvent("socialMoreGamesClicked", nameValuePairs);
    }

    private void OnTryAgainClicked()
    {
        // Try again and back to menu both log "gameplayQuitGame" with the same data, so analytics
        // cannot tell them apart.
        Analytics.instance.LogEvent("gameplayQuitGame", EndGameInfo());
    }

    private void OnBackToMenuClicked()
    {
        Analytics.instance.LogEvent("gameplayQuitGame", EndGameInfo());
    }

    /// <summary>
    /// Only the tutorial named "TutoLoot" is logged, as "progressTutorialFinishedTutoLoot", with an
    /// empty dictionary and so without PlayerDeckValue.
    /// </summary>
    private void OnEndTuto(string tutoName)
    {
        if (tutoName == "TutoLoot")
        {
            Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
            Analytics.instance.LogEvent("progressTutorialFinished" + tutoName, nameValuePairs);
        }
    }
}
