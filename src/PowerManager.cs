/*
 * Registers itself as the scene's power manager and, in Awake, turns inspector association lists
 * into fixed-size object pools. It builds particle effect pools per effect type, mesh pools per
 * effect and projectile type, camera shake pools per projectile type and a card loot pool, plus a
 * lookup of hit prefabs. GetPowerEffect takes a mesh and, except for CLUB projectiles, a particle
 * effect, scales the effect by strength and parents it under the mesh. ReleasePowerEffect reverses
 * that scaling and returns both objects to their pools. Nested serializable classes carry the
 * inspector data and shared power settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PowerManager : MonoBehaviour
{
	//colors for feedback and vfx of power
	[SerializeField]
	List<Color> _powerFeedbackColorByRarity = null;
	[SerializeField]
	ParticleSystem _cardLootedPrefab = null;
	Pool _cardLootedParticlesFX = null;

	//Prefab of every vfx to play when a power hits the battlefield
	[SerializeField]
	private List<SimpleFXGameObjectsAssociation> _fxPrefabs = null;
	
	//Prefab for every mesh used for each power effect depending of its projectile type
	[SerializeField]
	private List<PowerEffectsMeshAssociation> _powerEffectsMeshes = null;

	//Prefab of vfx to launch when power hit
	[SerializeField]
	private List<PowerHitEffectsAssociation> _powerHitEffects = null;

	//General informations for every power in the game
	[SerializeField]
	private PowerEffectsInformations _powerEffectsInfos = null;

	[SerializeField]
	private List<CameraShakeFxProjectileAssociation> _cameraFXPrefabs = null;

	private Dictionary<PowerCard.EEffectType, GameObject> _gameObjectHitByEffectType;
	private Dictionary<PowerCard.EEffectType, Pool> _fxPoolsByEffectType;
	/// <summary>
	/// Effect type to projectile type to mesh pool, filled in Awake and read by GetMeshPool.
	/// </summary>
	private Dictionary<PowerCard.EEffectType, Dictionary<PowerCard.EProjectileType, Pool>> _prefabPoolByProjectileType;
	private Dictionary<PowerCard.EProjectileType, Pool> _cameraFXPoolsByProjectileType;

	//Animation curve for scaling of all projectiles
	[SerializeField]
	private AnimationCurve _scaleFromStrength = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

	//Main values of scale of vfx
	[SerializeField]
	private float[] _scaleFxFromStrength = new float[8];

	//Color when a plant is frozen in the battlefield
	[SerializeField]
	private Color _frozenColor = Color.white;

	/// <summary>
	/// The default curve rises from (0,0) to (1,1), with slope 1 leaving the first key and entering
	/// the last; PowerManager only exposes it here.
	/// </summary>
	public AnimationCurve ScaleFromStrength
	{
		get { return _scaleFromStrength; }
	}

	public Color FrozenColor
	{
		get { return _frozenColor; }
	}

	void Awake()
	{
		// Registers this instance as the one CavemenSingleton.PowerManager returns.
		CavemenSingleton.PowerManager = this;
		_prefabPoolByProjectileType = new Dictionary<PowerCard.EEffectType, Dictionary<PowerCard.EProjectileType, Pool>>();
		_fxPoolsByEffectType = new Dictionary<PowerCard.EEffectType, Pool>();
		_cameraFXPoolsByProjectileType = new Dictionary<PowerCard.EProjectileType, Pool>();
		_gameObjectHitByEffectType = new Dictionary<PowerCard.EEffectType, GameObject>();

		foreach (SimpleFXGameObjectsAssociation simpleFxAssociation in _fxPrefabs)
		{
			SimpleFxStrengthAssociation simpleFxStrengthAssociation = simpleFxAssociation.PrefabFXModel;
			if (simpleFxStrengthAssociation.PrefabFXModel.GetComponent<SimpleFx>() == null)
			{
				Debug.LogError("[Power Manager] The prefab contained in power effect association should contain a simple fx component");
			}
			// Dictionary.Add throws on a repeated effect type, so each type may appear once in the
			// list; a prefab without SimpleFx is still pooled after the error is logged.
			_fxPoolsByEffectType.Add(simpleFxAssociation.EffectType, InitPoolForPrefab(simpleFxStrengthAssociation.PrefabFXModel, 15));
		}
		foreach (PowerEffectsMeshAssociation powerEffect in _powerEffectsMeshes)
		{
			// One inner dictionary per effect type, keyed by projectile type; a repeated key at
			// either level makes Add throw.
			Dictionary<PowerCard.EProjectileType, Pool> prefabPoolByEffectType= new Dictionary<PowerCard.EProjectileType, Pool>();
			foreach (PowerEffectsTypeMeshAssociation meshAssociationByType in powerEffect.PrefabMeshModelByType)
			{
				prefabPoolByEffectType.Add(meshAssociationByType.Type, InitPoolForPrefab(meshAssociationByType.PrefabMeshModel, 15));
			}
			_prefabPoolByProjectileType.Add(powerEffect.EffectType, prefabPoolByEffectType);
		}

		foreach(CameraShakeFxProjectileAssociation cameraFxAssociation in _cameraFXPrefabs)
		{
			if (cameraFxAssociation.Prefab.GetComponent<SimpleFx>() == null)
			{
				Debug.LogError("[Power Manager] The prefab contained in the camera shake fx association should contain simple fx component");
			}

			// Only two camera shake instances per projectile type can be out at once.
			_cameraFXPoolsByProjectileType.Add(cameraFxAssociation.ProjectileType, InitPoolForPrefab(cameraFxAssociation.Prefab, 2));
		}

		if (_cardLootedPrefab != null)
		{
			// Left null when no loot prefab is assigned.
			_cardLootedParticlesFX = InitPoolForPrefab(_cardLootedPrefab.gameObject, 5);
		}

		foreach (PowerHitEffectsAssociation hitEffect in _powerHitEffects)
		{
			_gameObjectHitByEffectType.Add(hitEffect.EffectType, hitEffect.PrefabHitModelByType);
		}
	}

	public GameObject GetHitEffectByType(PowerCard.EEffectType effect)
	{
		// Throws KeyNotFoundException for an effect type with no entry in the hit effects list.
		return _gameObjectHitByEffectType[effect];
	}

	//to instantiate pool with prefab
	private Pool InitPoolForPrefab(GameObject prefab)
	{
		return InitPoolForPrefab(prefab, 30);
	}

	/// <summary>
	/// Pools keep their set size and never grow, so callers treat a null from GetInstance as
	/// exhausted; instances are owned by this object and use the basic activate and deactivate
	/// callbacks.
	/// </summary>
	private Pool InitPoolForPrefab(GameObject prefab, int size)
	{
		Pool newFreePool = new Pool();
		newFreePool.PoolSize = size;
		newFreePool.AutoGrowablePool = false;
		newFreePool.Prefab = prefab;
		newFreePool.Start(this.gameObject, Pool.DeactivateBasicFunction, Pool.ActivateBasicFunction, Pool.DeactivateBasicFunction);
		return newFreePool;
	}

	public void ReleasePowerEffect(GameObject gameObject, PowerCard.EEffectType effectType, int strength, PowerCard.EProjectileType projectileType)
	{
		// Only meshes that received a particle effect in GetPowerEffect have PowerFX set, so CLUB
		// meshes go straight back to the mesh pool.
		PowerMeshAndFx powerMeshAndFx = gameObject.GetComponent<PowerMeshAndFx>();
		if (powerMeshAndFx != null && powerMeshAndFx.PowerFX != null)
		{
			GameObject powerFx = powerMeshAndFx.PowerFX.gameObject;
			powerMeshAndFx.PowerFX.StopImmediate();
			// The effect was parented to the mesh, so it is detached and its scale reset before it
			// is pooled.
			powerFx.transform.localScale = Vector3.one;
			powerFx.transform.parent = null;
			// Divides by the same factor GetPowerEffect multiplied by, restoring the prefab's
			// start size; with a factor of 2 at strength 4, a size of 1.0 becomes 2.0 on get and
			// 1.0 again here.
			if (strength > 2)
			{
				powerFx.GetComponent<ParticleSystem>().startSize /= _scaleFxFromStrength[strength - 1];
			}
			GetPowerPool(effectType).DisposeInstance(powerFx);
		}
		// return meshPool to activate or deactivate member object
		GetMeshPool(effectType, projectileType).DisposeInstance(gameObject);
	}

	public GameObject GetPowerEffect(PowerCard.EProjectileType projectileType, PowerCard.EEffectType effectType, int strength, Vector3 size)
	{
		Pool fxPool = null;
		// CLUB projectiles need no effect pool, so a missing one only fails for other types; the
		// mesh pool is required for every type.
		if ((fxPool = GetPowerPool(effectType)) == null && projectileType != PowerCard.EProjectileType.CLUB) //there won't be fxpool for club effect
		{
			Debug.LogError("[PowerManager] No pool for fx prefab found for the effect type " + effectType);
			return null;
		}
		Pool meshPool = null;
		if ((meshPool = GetMeshPool(effectType, projectileType)) == null)
		{
			Debug.LogError("[PowerManager] No pool for prefab found for the projectile type " + projectileType);
			return null;
		}
		GameObject fxInstance = null;
		if (projectileType != PowerCard.EProjectileType.CLUB) //there won't be fxpool for club effect
		{
			fxInstance = fxPool.GetInstance();
		}
		GameObject go = meshPool.GetInstance();
		// If either pool is exhausted, the instance already taken from the other goes back to it.
		if (go == null || (fxInstance == null && projectileType != PowerCard.EProjectileType.CLUB))
		{
			if (fxInstance != null)
			{
				fxPool.DisposeInstance(fxInstance);
			}
			if (go != null)
			{
				meshPool.DisposeInstance(go);
			}
			return null;
		}
		if (projectileType != PowerCard.EProjectileType.CLUB)
		{
			if (strength > 2)
			{
				// Indexed by strength minus one: strength 5 reads _scaleFxFromStrength[4], and
				// strengths 1 and 2 keep the prefab's size.
				fxInstance.GetComponent<ParticleSystem>().startSize *= _scaleFxFromStrength[strength - 1];
			}
			fxInstance.transform.parent = go.transform;
			fxInstance.transform.position = Vector3.zero;
			// Places the effect behind the mesh pivot along local forward; with
			// FxScaleDisplacement 1.5 the local position is (0, 0, -1.5).
			fxInstance.transform.localPosition = -Infos.FxScaleDisplacement * Vector3.forward;
			PowerMeshAndFx powerMesh = go.GetComponent<PowerMeshAndFx>();
			// Stored so ReleasePowerEffect can find and detach this effect later.
			powerMesh.PowerFX = fxInstance.GetComponent<SimpleFx>();
		}
		// Applied to the mesh only; the effect, as its child, inherits this scale.
		go.transform.localScale = size;
		return go;
	}

	/// <summary>
	/// Returns null when no pool exists for the type or all its instances are in use; otherwise the
	/// instance is parented under this manager.
	/// </summary>
	public GameObject GetCameraShakeFx(PowerCard.EProjectileType projectileType)
	{
		if (!_cameraFXPoolsByProjectileType.ContainsKey(projectileType))
		{
			return null;
		}
		GameObject go = _cameraFXPoolsByProjectileType[projectileType].GetInstance();
		if (go == null)
		{
			return null;
		}
		go.transform.parent = gameObject.transform;
		return go;
	}

	public void ReleaseCameraShakeFx(GameObject fx, PowerCard.EProjectileType projectileType)
	{
		// Only instances currently active in that pool are disposed, so releasing the same effect
		// twice does nothing; a projectile type with no pool makes the indexer throw.
		if (_cameraFXPoolsByProjectileType[projectileType].ActiveInstances.Contains(fx))
		{
			_cameraFXPoolsByProjectileType[projectileType].DisposeInstance(fx);
		}
	}

	public Pool GetPowerPool(PowerCard.EEffectType effectType)
	{
		if (_fxPoolsByEffectType.ContainsKey(effectType))
		{
			Pool retVal = null;
			retVal = _fxPoolsByEffectType[effectType];
			return retVal;
		}
		return null;
	}

	/// <summary>
	/// Null when the effect type or its projectile type has no pool; TryGetValue leaves retVal null
	/// on a miss.
	/// </summary>
	public Pool GetMeshPool(PowerCard.EEffectType effectType, PowerCard.EProjectileType projectileType)
	{
		if (_prefabPoolByProjectileType.ContainsKey(effectType))
		{
			Pool retVal = null;
			bool canFind = _prefabPoolByProjectileType[effectType].TryGetValue(projectileType, out retVal);
			return retVal;
		}
		return null;
	}

	//color feedback from rarity of power
	public Color GetPowerRarityColor(PowerCard.ERarity rarity)
	{
		if (_powerFeedbackColorByRarity.Count == 0)
		{
			return Color.magenta;
		}
		// Rarity is used as an index clamped into the list: with three colors, a rarity worth 5
		// gets the third color and a negative one gets the first.
		int powerIndex = (int) rarity;
		powerIndex = Mathf.Clamp(powerIndex, 0, _powerFeedbackColorByRarity.Count - 1);
		return _powerFeedbackColorByRarity[powerIndex];
	}

	//when unlocking a new power in treasure chest play a special vfx from treasure chest to slot
	public Transform GetPowerCollectFxToDeck(PowerCard.ERarity rarity, Vector3 startPosition)
	{
		// Returns null when the loot pool is exhausted or the instance has no ParticleSystem;
		// otherwise it returns the playing effect's transform for the caller to move.
		GameObject lootParticlesFX = _cardLootedParticlesFX.GetInstance();
		if (lootParticlesFX == null)
		{
			return null;
		}

		ParticleSystem ps = lootParticlesFX.GetComponent<ParticleSystem>();
		if (ps == null)
		{
			return null;
		}


		Color rarityColor = GetPowerRarityColor(rarity);
		// Made opaque whatever alpha the inspector color has.
		rarityColor.a = 1.0f;
		ps.startColor = rarityColor;

		ps.Play();

		return ps.transform;
	}

	//General informations for every power in the game
	public PowerEffectsInformations Infos
	{
		get { return _powerEffectsInfos; }
	}

	/// <summary>
	/// Shared power settings edited in the inspector and read through PowerManager.Infos; the
	/// cooldown and duration lists are exposed as they are, and lookups in them are left to
	/// callers.
	/// </summary>
	[System.Serializable]
	public class PowerEffectsInformations
	{
		[SerializeField]
		private PowerController.ELaunchSource _powerSource;

		[SerializeField]
		private List<PowerTypeFloatAssociation> _powerCooldowns = null;

		[SerializeField]
		private List<PowerRarityFloatAssociation> _powerDurationByRarity = null;

		[SerializeField]
		private int _projectileHeight = 20;

		[SerializeField]
		private float _projectileSpeedLaser = 15.0f;
		[SerializeField]
		private float _projectileSpeedRocket = 15.0f;

		//for scaling the projectile -> center of the plant is the pivot of projectile
		[SerializeField]
		private float _fxScaleDisplacement = 1.5f;

		[SerializeField]
		private float _laserDispFromSpaceStation = 5.0f;
		[SerializeField]
		private float _rocketDispFromSpaceStation = 5.0f;

		public int ProjectileHeight
		{
			get { return _projectileHeight; }
		}

		public float FxScaleDisplacement
		{
			get { return _fxScaleDisplacement; }
		}

		public float GetProjectileSpeed( PowerCard.EProjectileType type )
		{
			// CLUB gets the laser speed and every other projectile type the rocket speed;
			// GetDisplacement splits the same way.
			return (type == PowerCard.EProjectileType.CLUB) ? _projectileSpeedLaser : _projectileSpeedRocket;
		}

		public float GetDisplacement(PowerCard.EProjectileType type)
		{
			return (type == PowerCard.EProjectileType.CLUB) ? LaserDisplacement : RocketDisplacement;
		}

		
		public float LaserDisplacement
		{
			get { return _laserDispFromSpaceStation; }
		}

		public float RocketDisplacement
		{
			get { return _rocketDispFromSpaceStation; }
		}

	
		public PowerController.ELaunchSource PowerSource
		{
			get { return _powerSource; }
		}

		public List<PowerTypeFloatAssociation> PowerCooldowns
		{
			get { return _powerCooldowns; }
		}

		public List<PowerRarityFloatAssociation> PowerRarityDuration
		{
			get { return _powerDurationByRarity; }
		}
	}

	/// <summary>
	/// Inspector pair of a rarity and a float, used for the duration-by-rarity list.
	/// </summary>
	[System.Serializable]
	public class PowerRarityFloatAssociation
	{
		[SerializeField]
		private PowerCard.ERarity _rarity;
		[SerializeField]
		private float _value = 0;

		public PowerCard.ERarity Rarity
		{
			get { return _rarity; }
		}
		public float FloatValue
		{
			get { return _value; }
		}
	}

	/// <summary>
	/// Inspector pair of a projectile type and a float, used for the cooldown list.
	/// </summary>
	[System.Serializable]
	public class PowerTypeFloatAssociation
	{
		[SerializeField]
		private PowerCard.EProjectileType _type;
		[SerializeField]
		private float _value = 0;

		public PowerCard.EProjectileType Type
		{
			get { return _type; }
		}
		public float FloatValue
		{
			get { return _value; }
		}
	}

	/// <summary>
	/// Camera shake prefab for one projectile type, pooled two at a time in Awake.
	/// </summary>
	[System.Serializable]
	public class CameraShakeFxProjectileAssociation
	{
		[SerializeField]
		private GameObject _prefab = null;
		[SerializeField]
		private PowerCard.EProjectileType _projectileType;

		public GameObject Prefab
		{
			get { return _prefab; }
		}
		public PowerCard.EProjectileType ProjectileType
		{
			get { return _projectileType; }
		}
	}

	/// <summary>
	/// Hit prefab for one effect type; Awake copies these into the lookup behind
	/// GetHitEffectByType, not into pools.
	/// </summary>
	[System.Serializable]
	public class PowerHitEffectsAssociation
	{
		[SerializeField]
		private PowerCard.EEffectType _effectType;
		[SerializeField]
		private GameObject _prefabHitEffectsType = null;

		public GameObject PrefabHitModelByType
		{
			get { return _prefabHitEffectsType; }
		}
		public PowerCard.EEffectType EffectType
		{
			get { return _effectType; }
		}
	}

	/// <summary>
	/// Groups mesh prefabs by projectile type under one effect type; Awake builds one pool for each
	/// inner entry.
	/// </summary>
	[System.Serializable]
	public class PowerEffectsMeshAssociation
	{
		[SerializeField]
		private PowerCard.EEffectType _effectType;
		[SerializeField]
		private List<PowerEffectsTypeMeshAssociation> _prefabMeshEffectsType = null;

		public List<PowerEffectsTypeMeshAssociation> PrefabMeshModelByType
		{
			get { return _prefabMeshEffectsType; }
		}
		public PowerCard.EEffectType EffectType
		{
			get { return _effectType; }
		}
	}

	[System.Serializable]
	public class PowerEffectsTypeMeshAssociation
	{
		[SerializeField]
		private PowerCard.EProjectileType _type;
		[SerializeField]
		private GameObject _prefabMeshModel = null;

		public PowerCard.EProjectileType Type
		{
			get { return _type; }
		}
		public GameObject PrefabMeshModel
		{
			get { return _prefabMeshModel; }
		}
	}

	/// <summary>
	/// Effect type with its particle prefab wrapper; Awake pools the wrapped prefab 15 at a time.
	/// </summary>
	[System.Serializable]
	public class SimpleFXGameObjectsAssociation
	{
		[SerializeField]
		private PowerCard.EEffectType _effectType;
		[SerializeField]
		private SimpleFxStrengthAssociation _prefabFXModel = null;

		public PowerCard.EEffectType EffectType
		{
			get { return _effectType; }
		}

		public SimpleFxStrengthAssociation PrefabFXModel
		{
			get { return _prefabFXModel; }
		}
	}

	/// <summary>
	/// Wrapper around the particle prefab; Awake expects it to carry a SimpleFx component.
	/// </summary>
	[System.Serializable]
	public class SimpleFxStrengthAssociation
	{
		[SerializeField]
		private GameObject _prefabFXModel = null;

		public GameObject PrefabFXModel
		{
			get { return _prefabFXModel; }
		}
	}
}
