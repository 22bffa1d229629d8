/*
 * Abstract base for a mission's tunable settings, carrying only its difficulty.
 */
using UnityEngine;

public abstract class MissionProperties
{
    protected MissionProperties()
    {
    }

    public MissionManager.EMissionDifficulty Difficulty { get; set; }
}
