using UnityEngine;

// Analyzer that capture the destruction of an entity by a power
public class PowerKillAnalizer : EventAnalizerCaveman
{
    /// <summary>
    /// Subscribes to enemy-kill events; Unregister must undo the same registration.
    /// </summary>
    protected override void Register()
    {
        EventManagerCaveman.Instance.RegisterEnemyKillAnalizer(this);
    }

    protected override void Unregister()
    {
        EventManagerCaveman.Instance.UnregisterEnemyKillAnalizer(this);
    }
}
