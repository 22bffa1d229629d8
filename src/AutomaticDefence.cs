/*
 * Fires the deck's selected power at the living enemy nearest the hut, on a fixed 0.4 second tick
 * and only while the game flow reports being in game. While the component is enabled, it clears
 * PowerController.Consummable and clicks every passive or power card item as soon as it raises its
 * clickable event; disabling it restores the flag and unsubscribes. Update accumulates frame time
 * and calls TickAI. TickAI takes the selected power, gets a target from ChooseTarget, which
 * filters enemies through GetAllAliveEnemies, and starts the power once its local cooldown is
 * over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutomaticDefence : MonoBehaviour
{
    void Awake()
    {
        CavemenSingleton.AutomaticDefence = this;
    }

    void OnDestroy()
    {
        CavemenSingleton.AutomaticDefence = null;
    }

    void OnEnable()
    {
        PowerController.Consummable = false;
        LootableItemController<PassiveCard>.OnItemClickable += ItemLootable;
        LootableItemController<PowerCard>.OnItemClickable += ItemLootable;
    }

    void OnDisable()
    {
        PowerController.Consummable = true;
        LootableItemController<PassiveCard>.OnItemClickable -= ItemLootable;
        LootableItemController<PowerCard>.OnItemClickable -= ItemLootable;
    }

    /// <summary>
    /// Seconds gathered since the last AI tick; TickAI runs each time this passes
    /// _updateTickDuration.
    /// </summary>
    private float _updateTickTimer = 0.0f;
    private float _updateTickDuration = 0.4f;

    void ItemLootable(ILootableItemController item)
    {
        item.OnItemClicked();
    }

    void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame)
            return;

        float dt = Time.deltaTime;
        _updateTickTimer += dt;

        if (_updateTickTimer > _updateTickDuration)
        {
            // Subtracting instead of resetting to zero carries the overshoot forward, so 0.41
            // leaves 0.01 toward the next tick. A single frame longer than 0.4 s still ticks once,
            // and the next frame ticks again while the timer stays above the duration.
            _updateTickTimer -= _updateTickDuration;

            TickAI();
        }
    }

    void TickAI()
    {
        if (CavemenSingleton.DeckManager == null)
            return;

        PowerController selectedPower = CavemenSingleton.DeckManager.GetSelectedPower();
        if (selectedPower == null)
            return;

        Transform target = ChooseTarget();
        if (target == null)
            return;

        // The cooldown is checked for the same local power type that is then started, so the power
        // fires at most once per cooldown however often TickAI runs.
        if (selectedPower.IsCooldownOver(PowerController.EPowerType.E_LOCAL))
        {
            selectedPower.StartPowerEffect(target, PowerController.EPowerType.E_LOCAL);
        }
    }

    Transform ChooseTarget()
    {
        List<GameObject> ennemies = GetAllAliveEnemies();
        if (ennemies.Count == 0)
            return null;

        Transform chosenTarget = null;
        // Squared distances keep the same order as real distances without a square root. The
        // strict comparison means that on a tie the first enemy in the list wins.
        float distMinSq = float.PositiveInfinity;
        Vector3 hutPosition = CavemenSingleton.Hut.transform.position;

        foreach (var ennemy in ennemies)
        {
            float distSq = (hutPosition - ennemy.transform.position).sqrMagnitude;
            if (distSq < distMinSq)
            {
                distMinSq = distSq;
                chosenTarget = ennemy.transform;
            }
        }
        return chosenTarget;
    }

    List<GameObject> GetAllAliveEnemies()
    {
        // Only enemies that carry a Character component reporting IsAlive are kept; any other
        // active enemy is skipped rather than targeted.
        ICollection<GameObject> activeEnnemies = CavemenSingleton.WaveManagerInstance.ActiveEnnemies;
        List<GameObject> texts = new List<GameObject>();
        foreach (var ennemy in activeEnnemies)
        {
            Character character = ennemy.GetComponent<Character>();
            if (character != null && character.IsAlive)
            {
                texts.Add(ennemy);
            }
        }
        return texts;
    }
}
