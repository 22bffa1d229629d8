/*
 * Makes a hittable bunker whose visible model switches among healthy, damaged and critical child
 * objects according to the percentage of hit points left. It plays a destruction sound when it
 * enters the damaged or critical state. Awake registers the bunker in the in-game scene through a
 * static accessor so that Instance can reach it. It also subscribes to pause, resume and
 * scene-exit events and to crate rewards, and health rewards heal it. Hits, death, resurrection
 * and healing all end in MatchStateWithCurrentHp. GetRandomHitPosition picks points on a truncated
 * cone around the bunker, and the selection gizmo draws that cone.
 */
using UnityEngine;

public class Bunker : Hittable
{
    [SerializeField]
    private GameObject healthyBunker;

    [SerializeField]
    private GameObject damagedBunker;

    [SerializeField]
    private GameObject criticalBunker;

    public Transform __temporaryStartPoint;

    [SerializeField]
    private float _baseHeightHitPosition;

    [SerializeField]
    private AudioClip destructionClip1 = null;

    [SerializeField]
    private AudioClip destructionClip2 = null;

    /// <summary>
    /// Starts as HEALTHY to match Awake, which hides the damaged and critical models before the
    /// first MatchStateWithCurrentHp.
    /// </summary>
    private int currentState = (int)States.HEALTHY;

    /// <summary>
    /// Thresholds in percent, both inclusive downward. With 50 and 20, a bunker at 60% is healthy,
    /// at 50% it is damaged, and at 20% it is critical.
    /// </summary>
    public int healthyThresholdPercentage = 50;
    public int damagedThresholdPercentage = 20;

    private float _radiusHitPosition = 13.5f;
    private float _topRadiusHitPosition = 12.0f;
    [SerializeField]
    private float _heightHitPosition = 10.0f;

    /// <summary>
    /// Set while the scene events are subscribed, so OnDestroy unsubscribes only if
    /// OnStartExitScene has not already done it.
    /// </summary>
    private bool _registeredOnExitScene = false;

    // Used when the Bunker is requested (constantly at update)
    private static InGameScene.InGameSceneAccessor _accessor = null;
    /// <summary>
    /// Returns null when no bunker has run Awake, or after OnDestroy has cleared the static
    /// accessor.
    /// </summary>
    public static Bunker Instance
    {
        get
        {
            if (_accessor == null)
            {
                return null;
            }
            else
            {
                return _accessor.InGameSceneInstance.BunkerInstance;
            }
        }
    }

    void OnDestroy()
    {
        if (_registeredOnExitScene)
            OnStartExitScene();

        Crate.RewardHasBeenEarnedEvent -= HealBunker;

        // Releases the scene accessor and clears the static, so later Instance reads return null.
        _accessor.DismissAccessor();
        _accessor = null;
    }

    void Awake()
    {
        // The accessor is taken before anything else, because registering BunkerInstance and every
        // later Instance read go through it.
        _accessor = InGameScene.GetInGameSceneAccessor();
        _accessor.InGameSceneInstance.BunkerInstance = this;

        InGameScene.PauseEvent += OnPause;
        InGameScene.ResumeEvent += OnResume;
        InGameScene.StartExitInGameSceneEvent += OnStartExitScene;
        _registeredOnExitScene = true;

        Crate.RewardHasBeenEarnedEvent += HealBunker;

        if (damagedBunker != null)
            damagedBunker.SetActive(false);

        if (criticalBunker != null)
            criticalBunker.SetActive(false);

        // Brings the model in line with whatever hit points the object starts with, instead of
        // assuming full health.
        MatchStateWithCurrentHp();
    }

    private void OnStartExitScene()
    {
        InGameScene.PauseEvent -= OnPause;
        InGameScene.ResumeEvent -= OnResume;
        InGameScene.StartExitInGameSceneEvent -= OnStartExitScene;
        _registeredOnExitScene = false;
    }

    public override void SpecificHit(DamageProperties info)
    {
        MatchStateWithCurrentHp();
    }

    public override void SpecificDeath(DamageProperties info)
    {
        MatchStateWithCurrentHp();
    }

    public override void SpecificResurrect()
    {
        MatchStateWithCurrentHp();
    }

    private void MatchStateWithCurrentHp()
    {
        int newState = GetStateAccordingToCurrentHp();

        // Acting only on a change of state means each sound plays once per transition rather than
        // on every hit. A return to HEALTHY plays no sound.
        if (newState != currentState)
        {
            if (newState == (int)States.DEFENCE_DAM)
            {
                CavemenSingleton.AudioManagerInstance.PlaySoundAtPos(destructionClip1, transform.position);
            }

            if (newState == (int)States.DEFENCE_CRIT)
            {
                CavemenSingleton.AudioManagerInstance.PlaySoundAtPos(destructionClip2, transform.position);
            }

            GameObject oldStateObject = GetStateObjectFromState(currentState);
            if (oldStateObject)
            {
                oldStateObject.SetActive(false);
            }
            else
            {
                Debug.LogError("A state of the bunker is not defined!!!");
            }

            GameObject newStateObject = GetStateObjectFromState(newState);
            if (newStateObject)
            {
                newStateObject.SetActive(true);
            }
            else
            {
                Debug.LogError("A state of the bunker is not defined!!!");
            }

            currentState = newState;
        }
    }

    private int GetStateAccordingToCurrentHp()
    {
        // The percentage is measured against maxHitPoint; for example, 30 of 200 hit points gives
        // 15%, which is at or below both default thresholds and so is critical.
        float hitPointPercentage = (this.hitPointProperties.hitPoint * 100f) / this.hitPointProperties.maxHitPoint;

        if (hitPointPercentage <= this.healthyThresholdPercentage)
        {
            if (hitPointPercentage <= this.damagedThresholdPercentage)
            {
                return (int)States.DEFENCE_CRIT;
            }
            else
            {
                return (int)States.DEFENCE_DAM;
            }
        }
        else
        {
            return (int)States.HEALTHY;
        }
    }

    private GameObject GetStateObjectFromState(int state)
    {
        switch (state)
        {
            case (int)States.HEALTHY:
                return this.healthyBunker;
            case (int)States.DEFENCE_DAM:
                return this.damagedBunker;
            case (int)States.DEFENCE_CRIT:
                return this.criticalBunker;
            default:
                Debug.LogError("Trying to access a non existing bunker state " + state);
                return null;
        }
    }

    private void HealBunker(Crate sender, CratePattern.ERewardType eRewardType, int amount)
    {
        if (eRewardType == CratePattern.ERewardType.REWARD_TYPE_HEALTH)
        {
            // Healing can lift the percentage above a threshold, so the model is checked again
            // right after it.
            Heal(amount);
            MatchStateWithCurrentHp();
        }
    }

    public Vector3 GetStartPoint()
    {
        return __temporaryStartPoint.position;
    }

    /// <summary>
    /// Picks a random angle and a random factor t between 0 and 1. The height is t times
    /// _heightHitPosition, and the radius blends from _radiusHitPosition at the base to
    /// _topRadiusHitPosition at the top. With the defaults 13.5, 12 and 10, t = 0.5 gives a height
    /// of 5 and a radius of 12.75. The candidate's x and z are then moved to where the horizontal
    /// line from vFrom toward it first crosses that circle, and its height is kept.
    /// </summary>
    public Vector3 GetRandomHitPosition(Vector3 vFrom)
    {
        float angle = Random.Range(0.0f, 2.0f * Mathf.PI);
        Vector3 vCenter = transform.position + _baseHeightHitPosition * Vector3.up;

        float fAlphaLerp = Random.Range(0.0f, 1.0f);
        float height = fAlphaLerp * _heightHitPosition;
        float fRadius = fAlphaLerp * _topRadiusHitPosition + (1.0f - fAlphaLerp) * _radiusHitPosition;

        Vector3 vCandidate = vCenter + new Vector3(fRadius * Mathf.Cos(angle), height, fRadius * Mathf.Sin(angle));
        Vector3 vDir = vCandidate - vFrom;
        Vector3 vCenterDir = vFrom - vCenter;

        // These are the terms of a*alpha² + b*alpha + c = 0, where alpha is the position along the
        // XZ line vFrom + alpha*vDir and the circle has radius fRadius around vCenter.
        float a = vDir.x * vDir.x + vDir.z * vDir.z;
        float b = 2.0f * (vDir.x * vCenterDir.x + vDir.z * vCenterDir.z);
        float c = vCenterDir.x * vCenterDir.x + vCenterDir.z * vCenterDir.z - fRadius * fRadius;

        float delta = Mathf.Sqrt(b * b - 4.0f * a * c);
        // The candidate lies on the circle, so alpha = 1 is always a root. Because a is a sum of
        // squares, the negative square root is taken, which gives the smaller root: the first
        // crossing seen from vFrom, on the side of the circle facing it.
        delta = (a >= 0) ? -delta : delta;

        float alpha = (-b + delta) / (2.0f * a);
        vCandidate.x = alpha * vDir.x + vFrom.x;
        vCandidate.z = alpha * vDir.z + vFrom.z;

        return vCandidate;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        // Draws the hit volume used by GetRandomHitPosition: the base and top circles, plus four
        // lines along the cone's sides at the ±x and ±z extremes.
        Vector3 vCenter = transform.position + new Vector3(0.0f, _baseHeightHitPosition, 0.0f);
        DrawCircle(vCenter, _radiusHitPosition);
        DrawCircle(vCenter + new Vector3(0.0f, _heightHitPosition, 0.0f), _topRadiusHitPosition);

        Vector3 vFrom = vCenter + new Vector3(_radiusHitPosition, 0.0f, 0.0f);
        Vector3 vTo = vCenter + new Vector3(_topRadiusHitPosition, _heightHitPosition, 0.0f);
        Gizmos.DrawLine(vFrom, vTo);

        vFrom = vCenter + new Vector3(-_radiusHitPosition, 0.0f, 0.0f);
        vTo = vCenter + new Vector3(-_topRadiusHitPosition, _heightHitPosition, 0.0f);
        Gizmos.DrawLine(vFrom, vTo);

        vFrom = vCenter + new Vector3(0.0f, 0.0f, _radiusHitPosition);
        vTo = vCenter + new Vector3(0.0f, _heightHitPosition, _topRadiusHitPosition);
        Gizmos.DrawLine(vFrom, vTo);

        vFrom = vCenter + new Vector3(0.0f, 0.0f, -_radiusHitPosition);
        vTo = vCenter + new Vector3(0.0f, _heightHitPosition, -_topRadiusHitPosition);
        Gizmos.DrawLine(vFrom, vTo);
    }

    void DrawCircle(Vector3 center, float radius)
    {
        Vector3 from = center + new Vector3(radius, 0.0f, 0.0f);

        // Steps one thirty-second of a turn per segment, and the final DrawLine joins the last
        // point back to the starting point to close the circle.
        float increment = 2.0f * Mathf.PI / 32.0f;
        for (float angle = increment; angle < 2.0f * Mathf.PI; angle += increment)
        {
            Vector3 to = center + new Vector3(radius * Mathf.Cos(angle), 0.0f, radius * Mathf.Sin(angle));
            Gizmos.DrawLine(from, to);
            from = to;
        }

        Gizmos.DrawLine(from, center + new Vector3(radius, 0.0f, 0.0f));
    }

    public void PlayFireFX()
    {
    }


    //TIME MANAGEMENT OF PES

    public void OnPause()
    {
        // Only active child particle systems are found, because includeInactive is false. OnResume
        // sets the speed back to 1 rather than to a saved value.
        foreach (ParticleSystem particle in this.gameObject.GetComponentsInChildren(typeof(ParticleSystem), false))
        {
            particle.playbackSpeed = 0.0f;
        }
    }

    public void OnResume()
    {
        foreach (ParticleSystem particle in this.gameObject.GetComponentsInChildren(typeof(ParticleSystem), false))
        {
            particle.playbackSpeed = 1.0f;
        }
    }
}
