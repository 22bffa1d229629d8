/*
 * Fills one row of the statistics menu. Init takes a localization key, shows it as the row title,
 * and picks the row's value by comparing that key with fixed strings. The value comes from
 * ScoreManager best scores and times, from persisted UserSettings counters, or from the card
 * auto-selection scores. Kill rows read the SAVE_STATS keys "<type>_killed" and "Ennemies_killed"
 * that StatsEnnemiesKilled increments. That writer flattens Super and Elite variants to their base
 * type, so one row per base type covers all three variants.
 */
using UnityEngine;
using Valbezo;
using Valbezo.Languages;

public class StatistiqueItem : MonoBehaviour {
 
    /// <summary>
    /// Both labels are set in the inspector; each needs a UILabelValbezo component, because Init
    /// fetches it with GetComponent.
    /// </summary>
    [SerializeField]
    private UILabel labelName = null;
    [SerializeField]
    private UILabel labelStat = null;
    
    /// <summary>
    /// The title is always set; if the key matches none of the branches, the stat label keeps
    /// whatever the prefab holds.
    /// </summary>
    public void Init(string name)
    {
        labelName.GetComponent<UILabelValbezo>().KeyLoc = name;

        // Shared by the total-kill branch and the per-type kill branches; the out calls overwrite
        // the 0 each time.
        int numberOfKilledEntity = 0;

        if(name == "StatsMenu_BestScore_Easy")
        {
            labelStat.text = ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_EASY).ToString();
        }
        else if (name == "StatsMenu_BestScore_Normal")
        {
            labelStat.text = ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL).ToString();
        }
        else if (name == "StatsMenu_BestScore_Hard")
        {
            labelStat.text = ScoreManager.HighScore(WaveManager.EDifficulty.E_DIFFICULTY_HARD).ToString();
        }
        else if(name == "StatsMenu_BestTime_Easy")
        {
            // Seconds are shown as minutes:seconds, with the seconds padded to two digits by the
            // "00" format, e.g. 125 gives "2" + ":" + "05" = "2:05".
            int seconds = ScoreManager.BestTime(WaveManager.EDifficulty.E_DIFFICULTY_EASY);
            labelStat.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
        }
        else if (name == "StatsMenu_BestTime_Medium")
        {
            int seconds = ScoreManager.BestTime(WaveManager.EDifficulty.E_DIFFICULTY_NORMAL);
            labelStat.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
        }
        else if (name == "StatsMenu_BestTime_Hard")
        {
            int seconds = ScoreManager.BestTime(WaveManager.EDifficulty.E_DIFFICULTY_HARD);
            labelStat.text = (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
        }
        else if (name == "StatsMenu_TotalKills")
        {
            // Total kills across all types, stored under the single key that StatsEnnemiesKilled
            // adds one to on each kill.
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, "Ennemies_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_GamesPlayed")
        {
            int numberOfGamesPlayed = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_SETTINGS, "NumberGamedPlayed", out numberOfGamesPlayed);
            // This value and the missions count are written through the stat label's localization
            // key, not through its text as the other rows are.
            labelStat.GetComponent<UILabelValbezo>().KeyLoc = numberOfGamesPlayed.ToString();
        }
        else if (name == "StatsMenu_Missions")
        {
            int numberOfSucceededMissions = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_SETTINGS, "MissionsSucceeded", out numberOfSucceededMissions);
            labelStat.GetComponent<UILabelValbezo>().KeyLoc = numberOfSucceededMissions.ToString();
        }
        else if (name == "StatsMenu_Fighter")
        {
            numberOfKilledEntity = 0;
            // The key is the enum member name plus "_killed", e.g. "E_BASIC_FIGHTER_killed", the
            // same form StatsEnnemiesKilled writes after flattening.
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_BASIC_FIGHTER.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_LongFighter")
        {
            numberOfKilledEntity = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_LONG_FIGHTER.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_Kamikaze")
        {
            numberOfKilledEntity = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_BASIC_KAMIKAZE.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_SpeedyKamikaze")
        {
            numberOfKilledEntity = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_SPEEDY_KAMIKAZE.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_Bomber")
        {
            numberOfKilledEntity = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_BASIC_BOMBER.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        } 
        else if (name == "StatsMenu_HeavyBomber")
        {
            numberOfKilledEntity = 0;
            Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, Character.ECharacterType.E_HEAVY_BOMBER.ToString() + "_killed", out numberOfKilledEntity);
            labelStat.text = numberOfKilledEntity.ToString();
        }
        else if (name == "StatsMenu_Deck")
        {
            // The same sum of passive and power card scores that StatsManager sends as
            // PlayerDeckValue.
            int deckSize = CavemenSingleton.PlayerCardAutoSelection.GetPassiveCardsScore() + CavemenSingleton.PlayerCardAutoSelection.GetPowerCardsScore();
            labelStat.text = deckSize.ToString();
        }
    }
}
