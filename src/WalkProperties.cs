/*
 * Keeps a character's walk data: walk and hit animation names, teleport animation names, and a
 * time per meter derived from the distance the walk covers per frame and the character's Z scale.
 * Init must run before the random name getters, since it fills the walk list and picks the first
 * walk animation. HasFinishWalkCycle then picks a new one at the end of each cycle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class WalkProperties
{
	private Character   _character          = null;

	[HideInInspector]
	public float _timePerMeterFrame         = 0;
    [SerializeField]
    private string _walkAnimationNames      = "Walk";
    private List<string> _walkAnimationNamesList = new List<string>();

    [SerializeField]
    private string _hitAnimationNames       = "Resist_Bullet01";
    private List<string> _hitAnimationNamesList = new List<string>();
    private Dictionary<PowerCard.EEffectType, string> _hitAnimationNamesDictionary = new Dictionary<PowerCard.EEffectType, string>();

    [SerializeField]
    private float _distancePerFrame         = 0.1875f;

    // Animations durant la téléportation.
    [SerializeField]
    private string _enterTeleportAnimationName      = "Die_Fall";
    [SerializeField]
    private string _leaveTeleportAnimationName      = "Die_Fall";


    private string _currentWalkAnimationName          = null;

    public string WalkAnimationName
    {
        get
        {
            // Random.Range with ints excludes its maximum, so any listed name can come out; an
            // empty list makes the index out of range.
            return _walkAnimationNamesList[ UnityEngine.Random.Range( 0, _walkAnimationNamesList.Count)];
        }
    }

    public string HitAnimationName( PowerCard.EEffectType eAmmoType)
    {
        // A name tied to the ammo effect type wins over the random pick.
        if( _hitAnimationNamesDictionary.ContainsKey( eAmmoType))
        {
            return _hitAnimationNamesDictionary[ eAmmoType];
        }
        return _hitAnimationNamesList[ UnityEngine.Random.Range( 0, _hitAnimationNamesList.Count)];
    }

    private void InitHitAnimation()
    {
    }

    public float distancePerFrame
    {
        get
        {
            return _distancePerFrame;
        }
    }

    public float timePerMeterFrame
	{
		get
		{
			return _timePerMeterFrame;
		}
	}

    public string EnterTeleportAnimationName
    {
        get
        {
            return _enterTeleportAnimationName;
        }
    }

    public string LeaveTeleportAnimationName
    {
        get
        {
            return _leaveTeleportAnimationName;
        }
    }

    public string CurrentAnimationName
    {
        get 
        { 
            return _currentWalkAnimationName;
        }
        set
        {}
    }

	/// <summary>
	/// Draws a fresh random walk name for the next cycle and keeps it as the current one.
	/// </summary>
	public string HasFinishWalkCycle()
    {
        _currentWalkAnimationName   = WalkAnimationName;
        return _currentWalkAnimationName;
    }

    public void Init(Character character)
    {
		_character				  = character;
        _walkAnimationNamesList.AddRange( _walkAnimationNames.Split( ','));
        InitHitAnimation();
        _currentWalkAnimationName = WalkAnimationName;
        float characterScaleZ	      = _character.transform.localScale.z;
        // Assumes about 30 frames a second. With 0.1875 per frame and a Z scale of 1, the walk
        // covers 5.625 meters a second, so one meter takes about 0.178 s; a Z scale of 0 makes the
        // result infinite.
        float averageFramePerSecond = 30.0f;
        _timePerMeterFrame		  = 1.0f / ( distancePerFrame *  characterScaleZ * averageFramePerSecond);
    }
}
