/*
 * Keeps persistent kill counters. A PowerKillAnalizer's Handler calls SpecificReceiveEventData,
 * which flattens the killed character's type to its base type. It then adds one to that type's
 * "<type>_killed" counter and to "Ennemies_killed" in SAVE_STATS. Last, it raises its own Handler
 * with the same sender and data, so listeners such as StatsManager read counts that already
 * include this kill.
 */
using UnityEngine;
using Valbezo.Utils.Events;

// Count the number of enemy killed to manage stats
public class StatsEnnemiesKilled
{
    /// <summary>
    /// Raised only after both counters are written; when nothing is subscribed it stays null and is
    /// skipped.
    /// </summary>
    public event EventAnalyzerHandlerCaveman Handler;

    /// <summary>
    /// Kept as a field so the analyzer, and the subscription made in the constructor, live as long
    /// as this object.
    /// </summary>
    private PowerKillAnalizer analyzer;

    public StatsEnnemiesKilled()
    {
        analyzer = new PowerKillAnalizer();
        analyzer.Handler += SpecificReceiveEventData;
    }

    /// <summary>
    /// Maps each Super and Elite variant to its base type, e.g. E_HEAVY_BOMBER_ELITE becomes
    /// E_HEAVY_BOMBER, so its kills share the key "E_HEAVY_BOMBER_killed". Any type not listed logs
    /// a warning and is counted as E_BASIC_FIGHTER.
    /// </summary>
    public static Character.ECharacterType FlattenCharacterType(Character.ECharacterType type)
    {
        switch (type)
        {
            case Character.ECharacterType.E_BASIC_FIGHTER:
            case Character.ECharacterType.E_BASIC_FIGHTER_SUPER:
            case Character.ECharacterType.E_BASIC_FIGHTER_ELITE:
                return Character.ECharacterType.E_BASIC_FIGHTER;
            case Character.ECharacterType.E_BASIC_BOMBER:
            case Character.ECharacterType.E_BASIC_BOMBER_SUPER:
            case Character.ECharacterType.E_BASIC_BOMBER_ELITE:
                return Character.ECharacterType.E_BASIC_BOMBER;
            case Character.ECharacterType.E_BASIC_KAMIKAZE:
            case Character.ECharacterType.E_BASIC_KAMIKAZE_SUPER:
            case Character.ECharacterType.E_BASIC_KAMIKAZE_ELITE:
                return Character.ECharacterType.E_BASIC_KAMIKAZE;
            case Character.ECharacterType.E_HEAVY_BOMBER:
            case Character.ECharacterType.E_HEAVY_BOMBER_SUPER:
            case Character.ECharacterType.E_HEAVY_BOMBER_ELITE:
                return Character.ECharacterType.E_HEAVY_BOMBER;
            case Character.ECharacterType.E_LONG_FIGHTER:
            case Character.ECharacterType.E_LONG_FIGHTER_SUPER:
            case Character.ECharacterType.E_LONG_FIGHTER_ELITE:
                return Character.ECharacterType.E_LONG_FIGHTER;
            case Character.ECharacterType.E_SPEEDY_KAMIKAZE:
            case Character.ECharacterType.E_SPEEDY_KAMIKAZE_SUPER:
            case Character.ECharacterType.E_SPEEDY_KAMIKAZE_ELITE:
                return Character.ECharacterType.E_SPEEDY_KAMIKAZE;
            default:
                Debug.LogWarning("StatsEnnemiesKilled: Unknown type (BUUUUUUUUUUUUUUUG).");
                return Character.ECharacterType.E_BASIC_FIGHTER;
        }
    }


    /// <summary>
    /// The event data is expected to be a PowerKillEventData; its CharacType picks which counter to
    /// raise.
    /// </summary>
    public void SpecificReceiveEventData(IEventAnalyzerCaveman sender, EventData dataObject)
    {
        PowerKillEventData eventData = dataObject as PowerKillEventData;

        string typeName = FlattenCharacterType(eventData.CharacType).ToString();

        int numberOfKilledEntityOfType = 0;
        // Read, add one and write back, e.g. 41 stored becomes 42.
        Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, typeName + "_killed", out numberOfKilledEntityOfType);
        Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, typeName + "_killed", numberOfKilledEntityOfType + 1);

		int numberOfKilledEntity = 0;
		Valbezo.Game.UserSettings.Instance.GetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, "Ennemies_killed", out numberOfKilledEntity);
        Valbezo.Game.UserSettings.Instance.SetStoredValue(Valbezo.Game.EEnvDict.SAVE_STATS, "Ennemies_killed", numberOfKilledEntity + 1);
    
        if(Handler != null)
            Handler(sender, dataObject);
    }
}
