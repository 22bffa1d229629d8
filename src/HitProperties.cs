/*
 * Keeps a character's hit visuals: prefabs for a hit and a fatal hit, a healthy and a destroyed
 * look, particles for a damaged state, and death animation names. MatchState sorts a hit point
 * ratio into three bands. DeathAnimationName prefers a name tied to the ammo effect type over a
 * random one from the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class HitProperties
{
    public GameObject hitPrefab;
    public GameObject fatalHitPrefab;

    [SerializeField]
    public GameObject _healthyState;
    [SerializeField]
    public GameObject _destructionState;

    [SerializeField]
	private string _deathAnimationNames			= "Death_Bullet,[E_INCENDIARY]Death_Napal_Stand";
    private List<string> _deathAnimationNamesList = new List<string>();
    private Dictionary<PowerCard.EEffectType, string> _deathAnimationNamesDictionary = new Dictionary<PowerCard.EEffectType, string>();

    [SerializeField]
    private List< ParticleSystem>   _particlesToLaunch              = new List< ParticleSystem>();
    [SerializeField]
    private float                   _hitPointStateRatio             = 0.5f;

    /// <summary>
    /// With a 0.5 threshold, a ratio of 0.8 shows the healthy look and stops the particles, and 0.3
    /// shows the destroyed look and plays them. A ratio of 0 or below only stops them, leaving the
    /// look as it was.
    /// </summary>
    public void MatchState( float currentHitPointRatio)
    {
        if( currentHitPointRatio <= 0) 
        {
            if( _particlesToLaunch.Count > 0 )
            {
                foreach( ParticleSystem particle in _particlesToLaunch )
                {
                    // Empty entries are logged and skipped, so one missing particle does not stop
                    // the rest.
                    if( particle == null ) { Debug.LogWarning( "[Char] ParticlesToLaunch is undefined ! " + ToString()); continue; }
                    particle.Stop();
                }
            }
        }
        else if( currentHitPointRatio <= _hitPointStateRatio )
        {
            // The looks are switched only when both objects are set.
            if( _healthyState != null && _destructionState != null )
            {
                _healthyState.SetActive( false);
                _destructionState.SetActive( true);
            }
            if( _particlesToLaunch.Count > 0 )
            {
                foreach( ParticleSystem particle in _particlesToLaunch )
                {
                    if( particle == null ) { Debug.LogWarning( "[Char] ParticlesToLaunch is undefined ! " + ToString()); continue; }
                    particle.Play();
                }
            }
        }
        else
        {
            if( _healthyState != null && _destructionState != null )
            {
                _healthyState.SetActive( true);
                _destructionState.SetActive( false);
            }
            if( _particlesToLaunch.Count > 0 )
            {
                foreach( ParticleSystem particle in _particlesToLaunch )
                {
                    if( particle == null ) { Debug.LogWarning( "[Char] ParticlesToLaunch is undefined ! " + ToString()); continue; }
                    particle.Stop();
                }
            }
        }
    }

    public string DeathAnimationName( PowerCard.EEffectType eAmmoType)
    {
        // An entry for the ammo type wins over the random pick from the list.
        if( _deathAnimationNamesDictionary.ContainsKey( eAmmoType))
        {
            return _deathAnimationNamesDictionary[ eAmmoType];
        }
        return _deathAnimationNamesList[ UnityEngine.Random.Range( 0, _deathAnimationNamesList.Count)];
    }

    public void Init()
    {
    }
}
