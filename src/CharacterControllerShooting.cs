/*
 * Runs a character's shooting phase against the hut. Update adds frame time to an accumulator, and
 * each time it passes the shoot cooldown it may arm a shot; an armed shot is fired in the same
 * frame. A fired shot takes a pooled projectile, aims it at a random hit point on the hut and
 * plays a launch sound. When the projectile reports a hit, the hut takes damage and an explosion
 * effect and sound play at that point. OnEnable resets the timer and flags, so every activation
 * starts a fresh cooldown.
 */
using UnityEngine;
using Assets.CavemenWars.Scripts.Events;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;
using System;

public class CharacterControllerShooting : AbstractCharacterController
{
    /// <summary>
    /// Time since the last fired shot, in seconds; firing subtracts one cooldown from it instead of
    /// zeroing it.
    /// </summary>
    private float           _fTimeAccu              = 0.0f;
    /// <summary>
    /// Hut point chosen for the latest shot; ProjectileHasHit reads it to place the explosion.
    /// </summary>
    private Vector3         _lastShotHitPosition    = Vector3.zero;
    /// <summary>
    /// Set by OpenFireOrLeaveNoStopShootZone and cleared by LaunchProjectile, so at most one
    /// projectile leaves per arming.
    /// </summary>
    private bool            _willLaunchProjectile   = false;
    private bool            _hasShotOnce            = false;

    [SerializeField] private SimpleFx   _humanThrowingAttack;
    [SerializeField] private SimpleFx   _shootExplosionPrefab;

    public float TimeSinceLastShot
    {
        get
        {
            return _fTimeAccu;
        }
    }

    /**
     * Actions when enabling
     */
    private void OnEnable () 
    {
        // Marks the character as shooting, which CharacterControllerWaitNextTurn reads to choose
        // what runs next.
        Character.CharacterState    = Character.ECharacterState.E_CHARACTER_STATE_SHOOTING;
        _hasShotOnce                = false;
        _willLaunchProjectile = false;

        _fTimeAccu = 0.0f;
    }

    /**
     * Shoot over time
     */
    private void Update()
    {
        if (CavemenSingleton.InGameFlow.InGame == false)
            return;

        _fTimeAccu += Time.deltaTime;

        // The cooldown check runs before the launch check, so a shot armed this frame is fired
        // this frame.
        if (_fTimeAccu >= Character.ShootProperties.ShootCooldown)
            OpenFireOrLeaveNoStopShootZone();

        if(_willLaunchProjectile)
            LaunchProjectile();
    }

    private void OpenFireOrLeaveNoStopShootZone()
    {
        // The first cooldown after enabling always fires; later ones fire only when
        // noStopShootSpot is negative, otherwise the accumulator keeps growing and
        // TimeSinceLastShot keeps counting up.
        if (_hasShotOnce == false || Character.ShootProperties.noStopShootSpot < 0)
        {
            // Subtracting keeps the overshoot: with a 2.0 cooldown and 2.1 accumulated, the next
            // count starts from 0.1 and the firing rhythm does not drift.
            _fTimeAccu              -= Character.ShootProperties.ShootCooldown;
            _willLaunchProjectile    = true;
            _hasShotOnce             = true;
        }
    }

    
    /**
     * Shoot projectile towards the hut
     */
    private void LaunchProjectile() 
    {
        // Cleared first, so if the pool returns no projectile this shot is dropped and not
        // retried.
        _willLaunchProjectile = false;

        GameObject go = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(Character.ShootProperties.ProjectilePrefab);
        if (go != null)
        {
            Vector3 begin       = transform.position;
            _lastShotHitPosition  = CavemenSingleton.Hut.GetRandomHitPosition( );
            
            if (go != null)
            {
                PowerProjectileDirectionnal projectile  = go.GetComponent<PowerProjectileDirectionnal>();
                // The projectile leaves one unit above the character's position.
                Vector3                     start       = transform.position + Vector3.up;
                float                       duration    = ( start - _lastShotHitPosition ).magnitude / Character.ShootProperties.ProjectileSpeed;

                GameObject ammoLaunchGo     = SoundManager.Instance.GetShootSound();
                if(ammoLaunchGo != null)
                {
                    ammoLaunchGo.transform.position    = start;
                    SimpleFx ammoLaunchFX              = ammoLaunchGo.GetComponent<SimpleFx>();
                    if (ammoLaunchFX != null)
                    {
                        // The pooled sound object disposes itself back to its pool when its effect
                        // ends.
                        ammoLaunchFX.StartFx(delegate(GameObject fx) { fx.GetComponent<AutoDisposablePooledObject>().AutoDispose(); });
                    }
                }

                projectile.SetSource(start);
                projectile.SetTarget(_lastShotHitPosition);
                // The first callback returns the projectile to its pool when it finishes; the
                // second applies damage and effects on impact.
                projectile.StartFx(delegate(GameObject fx) {fx.GetComponent<AutoDisposablePooledObject>().AutoDispose(); }, delegate(GameObject hitGo) { ProjectileHasHit(hitGo);});

                if (_humanThrowingAttack != null)
                {           
                    _humanThrowingAttack.StartFx();
                }
            }
        }

    }

    /**
     * launch FX when a projectile hit something (FX calls callback)
     */
    private void ProjectileHasHit(GameObject go)
        {
            // Damage is applied to the hut on every reported hit, whatever object the projectile
            // touched.
            CavemenSingleton.Hut.Hit(Character.ShootProperties.DamageProperties);

            // adjust offset according to the view position
            Vector3 pos = _lastShotHitPosition + new Vector3(0, 0, 0.5f);
            // The direction from the impact point toward the camera is normalized so the explosion
            // can be moved a fixed distance toward the viewer.
            Vector3 vec = CavemenSingleton.CameraControllerInstance.transform.position - pos;
            vec.Normalize();

            // Placed two units toward the camera so the effect shows in front of the hut.
            PlayExplosionFX(pos + vec * 2);

            GameObject ammoExplosionGo     = SoundManager.Instance.GetShootExplosionSound();
            if(ammoExplosionGo != null)
            {
                ammoExplosionGo.transform.position    = pos;
                SimpleFx ammoExplosionFX              = ammoExplosionGo.GetComponent<SimpleFx>();
                if (ammoExplosionFX != null)
                {
                    ammoExplosionFX.StartFx(delegate(GameObject sound) { sound.GetComponent<AutoDisposablePooledObject>().AutoDispose(); });
                }
            }
        }

    private void PlayExplosionFX(Vector3 position)
    {
        // With no explosion prefab assigned, only the damage and sound play.
        if (_shootExplosionPrefab == null)
            return;

        GameObject fxInstance = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_shootExplosionPrefab.gameObject);
        if (fxInstance != null && fxInstance.GetComponent<SimpleFx>())
        {
            SimpleFx simpleFx = fxInstance.GetComponent<SimpleFx>();
            simpleFx.transform.position = position;
            simpleFx.StartFx(delegate(GameObject go) { go.GetComponent<AutoDisposablePooledObject>().AutoDispose(); });
        }
    }

    public override void SpecificOnPause()
    {
        
    }
    
    public override void SpecificOnResume()
    {

    }
}
