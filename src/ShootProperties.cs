/*
 * Holds a character's shooting settings: damage, cooldown, projectile prefab, offset and speed,
 * and whether it shoots from a distance. It also carries public shoot zones and spot indices. Init
 * binds the owning character and puts both spot indices back to -1.
 */
using UnityEngine;

[System.Serializable]
public class ShootProperties
{
    [SerializeField]
    private DamageProperties    _damage         = new DamageProperties();
    [SerializeField]
    private float               _shootCooldown  = 5.0f;
    [SerializeField]
    private GameObject          _projectilePrefab;
    [SerializeField]
    private Vector3				_projectileOffset = Vector3.zero;
    [SerializeField]
    private float               _projectileSpeed	= 300;
    [SerializeField]
    private bool                _distanceShoot  = false;

	private Character           _character      = null;
    [HideInInspector]
    public NoStopShootZone      noStopShootZone             = null;
	public DestinationZone		shootZoneDestination        = null;
	[HideInInspector]
	public int 					shootSpot					= -1;
	[HideInInspector]
	public int 					noStopShootSpot 			= -1;

    public DamageProperties DamageProperties
    {
        get { return _damage; }
    }

    public float ShootCooldown
    {
        get { return _shootCooldown; }
    }

    public GameObject ProjectilePrefab
    {
        get { return _projectilePrefab; }
    }

    public bool DistanceShoot
    {
        get { return _distanceShoot; }
    }

	public Vector3 ProjectileOffset
	{
		get { return _projectileOffset; }
	}

	public float ProjectileSpeed
	{
		get { return _projectileSpeed; }
	}

    public void Init(Character character)
    {
		// -1 is the value both spots start with and are reset to here.
		shootSpot			 = -1;
		noStopShootSpot		 = -1;
        _character           = character;
    }
}
