/*
 * Selects a loot table from an Inspector-filled list by shifting the caller's starting index by
 * the current difficulty, and on Start has each table recompute its weight variables.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootTableSet : MonoBehaviour
{
    [SerializeField]
    private List<LootTable> _lootTableList;

    public LootTable GetLootTable(int startingIndex)
    {
        if (_lootTableList.Count == 0)
            return null;

        var diff = CavemenSingleton.DifficultyManager.CurrentDifficulty;
        var index = startingIndex + diff;

        // An out-of-range index is pinned to an end: start 2 plus difficulty 3 with four tables
        // gives 5, which is clamped to 3.
        index = Mathf.Clamp(index, 0, _lootTableList.Count - 1);

        return _lootTableList[index];
    }


    void Start()
    {
        foreach (var lootTable in _lootTableList)
        {
            lootTable.RecomputeLootWeightVariables();
        }
    }

    private void Awake()
    {
        Debug.Log("Coucou!");
    }

    private void OnEnable()
    {
        Debug.Log("Yeahh!");
    }
}
