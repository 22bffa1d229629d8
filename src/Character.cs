/*
 * Holds one enemy's runtime state and reacts to hits and deaths, while per-frame behaviour lives
 * in controller components that a ControllerManager switches between. Awake builds that manager,
 * the hit feedback manager and the shoot properties, and OnEnable subscribes to mission end,
 * terrain changes and beat missions. When a hit lands, SpecificHit or SpecificDeath writes the
 * displayed damage number. A death also frees the grid cell, raises the static death event and
 * hands control to the death-effect controller. A finished mission hands control to the end-game
 * controller and records which controller was running before it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.CavemanWars.Scripts.TowerDefence.Player.Grid;

public class Character : Hittable
{
	public delegate void CharacterEventCallback(GameObject character, ECharacterEventType eEventType);
	public delegate void CharacterStateEventCallback(GameObject character, ECharacterState eState);

	public enum ECharacterType
	{
		E_BASIC_FIGHTER,
		E_LONG_FIGHTER,
		E_BASIC_KAMIKAZE,
		E_SPEEDY_KAMIKAZE,
		E_BASIC_BOMBER,
		E_HEAVY_BOMBER,

		E_BASIC_FIGHTER_SUPER,
		E_LONG_FIGHTER_SUPER,
		E_BASIC_KAMIKAZE_SUPER,
		E_SPEEDY_KAMIKAZE_SUPER,
		E_BASIC_BOMBER_SUPER,
		E_HEAVY_BOMBER_SUPER,

		E_BASIC_FIGHTER_ELITE,
		E_LONG_FIGHTER_ELITE,
		E_BASIC_KAMIKAZE_ELITE,
		E_SPEEDY_KAMIKAZE_ELITE,
		E_BASIC_BOMBER_ELITE,
		E_HEAVY_BOMBER_ELITE
	}

	public enum ECharacterClass
	{
		E_CHARACTER_CLASS_LIGHT,
		E_CHARACTER_CLASS_HEAVY
	}

	public enum ECharacterEventType
	{
		E_CHARACTER_EVENT_DIED,
		E_CHARACTER_EVENT_REALLY_DIED,
		E_CHARACTER_EVENT_HAS_ARRIVED_END
	}
	
	public ECharacterType characterType;
	public enum ECharacterState
	{
		E_CHARACTER_STATE_SHOOTING,
		E_CHARACTER_STATE_WALKING,
		E_CHARACTER_STATE_WALKING_TOSHOOTZONE,
		E_CHARACTER_STATE_DYING,
		E_CHARACTER_STATE_IN_THE_HUT,

		E_CHARACTER_STATE_IDLE
	}

	/// <summary>
	/// Built once from the table below. Super and Elite variants keep the class of their base type:
	/// kamikazes are heavy, every other type is light. All 18 enum values have an entry.
	/// </summary>
	static Dictionary<ECharacterType, ECharacterClass> characterTypeByClass = new Dictionary<ECharacterType, ECharacterClass>(characterTypeByClassInit());

	static Dictionary<ECharacterType, ECharacterClass> characterTypeByClassInit()
	{
		return new Dictionary<ECharacterType, ECharacterClass>()
		{
			{ ECharacterType.E_BASIC_FIGHTER       , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_LONG_FIGHTER        , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_BASIC_KAMIKAZE      , ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_SPEEDY_KAMIKAZE     , ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_BASIC_BOMBER        , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_HEAVY_BOMBER        , ECharacterClass.E_CHARACTER_CLASS_LIGHT },

			{ ECharacterType.E_BASIC_FIGHTER_SUPER , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_LONG_FIGHTER_SUPER  , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_BASIC_KAMIKAZE_SUPER, ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_SPEEDY_KAMIKAZE_SUPER, ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_BASIC_BOMBER_SUPER  , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_HEAVY_BOMBER_SUPER  , ECharacterClass.E_CHARACTER_CLASS_LIGHT },

			{ ECharacterType.E_BASIC_FIGHTER_ELITE , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_LONG_FIGHTER_ELITE  , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_BASIC_KAMIKAZE_ELITE, ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_SPEEDY_KAMIKAZE_ELITE, ECharacterClass.E_CHARACTER_CLASS_HEAVY },
			{ ECharacterType.E_BASIC_BOMBER_ELITE  , ECharacterClass.E_CHARACTER_CLASS_LIGHT },
			{ ECharacterType.E_HEAVY_BOMBER_ELITE  , ECharacterClass.E_CHARACTER_CLASS_LIGHT }
		};
	}

	/// <summary>
	/// Uses the dictionary indexer, so a type with no entry throws KeyNotFoundException instead of
	/// returning false.
	/// </summary>
	public static bool IsCharacterTypeOfClass(ECharacterType eCharType, ECharacterClass eCharClass)
	{
		return (characterTypeByClass[eCharType] == eCharClass);
	}

	public static ECharacterClass GetClassOfCharacterType(ECharacterType eCharType)
	{
		return characterTypeByClass[eCharType];
	}

	public event CharacterEventCallback SomethingHappenToThisCharacter;
	public static event CharacterEventCallback SomethingHappenToAnyCharacter;

	public event CharacterStateEventCallback CharacterStateChanged;

	/// <summary>
	/// Listeners on this instance run first, then the static listeners for every character, and
	/// both receive this GameObject.
	/// </summary>
	public void FireCharacterEvent(ECharacterEventType eEventType)
	{
		if (SomethingHappenToThisCharacter != null)
		{
			SomethingHappenToThisCharacter(this.gameObject, eEventType);
		}

		if (SomethingHappenToAnyCharacter != null)
		{
			SomethingHappenToAnyCharacter(this.gameObject, eEventType);
		}
	}

	private ECharacterState characterState = ECharacterState.E_CHARACTER_STATE_IDLE;
	/// <summary>
	/// Listeners are raised only on a real change, and before the field is stored, so code reading
	/// CharacterState inside the callback still sees the old state.
	/// </summary>
	public ECharacterState CharacterState
	{
		get
		{
			return characterState;
		}
		set
		{
			if (characterState != value)
			{
				if (CharacterStateChanged != null)
				{
					CharacterStateChanged(this.gameObject, value);
				}
			}
			characterState = value;
		}
	}
	
	/// <summary>
	/// Not serialized because Awake always builds a new one for this GameObject.
	/// </summary>
	[NonSerialized]
	public ControllerManager controller;

	public int TurnToWaitBetweenMove;

	private GridCell _currentGridCell;
	/// <summary>
	/// The setter keeps the cell link two-way: the old cell's CurrentCharacter is cleared before
	/// the new cell takes this character. Assigning null just frees the current cell, which Reset
	/// and SpecificDeath rely on.
	/// </summary>
	public GridCell CurrentGridCell
	{
		get
		{
			return _currentGridCell;
		}
		set
		{
			if (_currentGridCell != null)
				_currentGridCell.CurrentCharacter = null;

			_currentGridCell = value;

			if (_currentGridCell != null)
				_currentGridCell.CurrentCharacter = this;
		}
	}

	public SpeedProperties speedProperties;

	public ShootProperties ShootProperties = new ShootProperties();

	[SerializeField]
	int _baseHp = 20;
	[SerializeField]
	int _baseDamage = 5;
	[SerializeField]
	int _basePoints = 1;
		
	public bool DieWhenShooting = true;

	/// <summary>
	/// Set in SpecificDeath and consumed by OnBeatMissionProgress, so the beat progress text
	/// appears once, above the character that just died.
	/// </summary>
	bool _lastEnemyHit;
	
	[SerializeField]
	private LootTableSet _lootTableSet;
	[SerializeField]
	private int _startingLootIndex;

	bool _inForest;
	[SerializeField]
	Vector3 _powerProjectileOffset;
	public Vector3 PowerProjectileOffset
	{
		get{ return _powerProjectileOffset; }
	}
	
	public bool InForest
	{
		get
		{
			return _inForest;
		}
		set
		{
			_inForest = value;
		}
	}

	HitFeedbackManager _feedbackManager;
	
	[SerializeField]
	CharacterLifeFeedback _lifeFeedback;

	[SerializeField]
	SimpleFx _soundEnemyHit;

	[SerializeField]
	Renderer _enemyRenderer;
	public Renderer EnnemyRenderer
	{
		get
		{
			return _enemyRenderer;
		}
	}

	/// <summary>
	/// Prepares the object for reuse. It needs Awake to have run first, because _feedbackManager is
	/// created there.
	/// </summary>
	public void Reset()
	{
		CurrentGridCell = null;
		hitPointProperties.ResetHitPoint();
		Started = false;
		_feedbackManager.Reset();
	}

	void Awake()
	{
		// The controller manager is created and started before ShootProperties.Init receives this
		// character.
		controller = new ControllerManager(this.gameObject);
		controller.Start();
		_feedbackManager = new HitFeedbackManager(this.gameObject);
		ShootProperties.Init(this);
	}
	
	void OnEnable()
	{
		WaveManager.MissionHasFinishedEvent += PartyOnPlayersDefeat;
		CharacterIconsFeedback.OnCharacterChangeTerrain += OnCharacterChangeTerrain;
		
		// Only missions current at enable time are subscribed; a BeatMission added later is not
		// heard by this character.
		foreach (IMission mission in CavemenSingleton.MissionManager.CurrentMissions)
		{
			if (mission is BeatMission)
				((BeatMission)mission).EventOnNewBeat += OnBeatMissionProgress;
		}
		
		// Refills the pool of available onomatopoeia prefabs from the full serialized list on
		// every enable.
		_remainingOnomatopoeiaList = new List<GameObject>(_onomatopoeiaList);
	}
	
	/// <summary>
	/// Replaces the base stats with difficulty-scaled values, and each float result is truncated by
	/// the int cast. ResetHitPoint runs after maxHitPoint is changed so current HP starts at the
	/// new maximum. DamageMin and DamageMax get the same value, so shots deal a fixed amount.
	/// </summary>
	public void OverrideStatFromDifficulty()
	{
		//hit
		int HPBonus = (int)CavemenSingleton.EnemiesGlobalSettings.GetIncreasedHP(_baseHp);
		hitPointProperties.maxHitPoint = HPBonus;
		hitPointProperties.ResetHitPoint();
		//damage
		int damageBonus = (int)CavemenSingleton.EnemiesGlobalSettings.GetIncreasedDamage(_baseDamage);
		ShootProperties.DamageProperties.DamageMin = damageBonus;
		ShootProperties.DamageProperties.DamageMax = damageBonus;
		//score
		int pointsBonus = (int)CavemenSingleton.EnemiesGlobalSettings.GetIncreasedPoints(_basePoints);
		scoreProperties.numberOfPoint = pointsBonus;
	}

	/// <summary>
	/// Needs a CharacterIconsFeedback component on this GameObject, or GetComponent returns null
	/// and the call throws.
	/// </summary>
	public void StartInWave()
	{
		GetComponent<CharacterIconsFeedback>().PrintTerrainFeedback();

		if (_lifeFeedback!=null)
		{
			_lifeFeedback.LifeHasChanged(hitPointProperties.HitPointRatio);
		}
	}
	
	void OnDisable()
	{
		WaveManager.MissionHasFinishedEvent -= PartyOnPlayersDefeat;
		CharacterIconsFeedback.OnCharacterChangeTerrain -= OnCharacterChangeTerrain;
		
		// Unsubscribing from beat missions is skipped when MissionManager is null.
		if (CavemenSingleton.MissionManager != null)
		{
			foreach (IMission mission in CavemenSingleton.MissionManager.CurrentMissions)
			{
				if (mission is BeatMission)
					((BeatMission)mission).EventOnNewBeat -= OnBeatMissionProgress;
			}
		}
	}

	/// <summary>
	/// Does nothing for a dying character. Otherwise it stores the victory flag and the type of the
	/// current controller, so the end-game controller can later switch back to it.
	/// </summary>
	void PartyOnPlayersDefeat(bool bVictory, WaveManager.EDifficulty difficulty)
	{
		if (characterState == ECharacterState.E_CHARACTER_STATE_DYING)
			return;
		
		CharacterControllerEndGame controllerEndgame = ((CharacterControllerEndGame)controller.GetController(typeof(CharacterControllerEndGame)));
		
		controllerEndgame.victory = bVictory;
		controllerEndgame.TypeOfPreviousController = controller.GetCurrentControllerType();
		controller.SetNextController<CharacterControllerEndGame>();
	}
	
	public LootTable GetCharacterLootTable()
	{		
		// Returns null when no set is assigned; otherwise it returns the set's table at the
		// serialized starting index.
		if (_lootTableSet == null)
		{
			return null;
		}
		
		LootTable result = _lootTableSet.GetLootTable(_startingLootIndex);
		
		return result;		
	}
	
	public void ChangeLootTableSet(LootTableSet newTableSet)
	{
		_lootTableSet = newTableSet;
	}
	
	public void OnSlowFeedback()
	{
	}
	
	public void OnEndSlowFeedback()
	{
	}
	
	#region onomatopoeia
	
	[SerializeField]
	List<GameObject> _onomatopoeiaList;
	List<GameObject> _remainingOnomatopoeiaList;
	
	/// <summary>
	/// Picks from the remaining pool so a playing effect is not picked again; while every effect is
	/// still playing, none is played.
	/// </summary>
	void PlayAnOnomatopoeia()
	{
		// Returns early when no prefabs are configured or every one is still playing.
		if (_onomatopoeiaList.Count == 0 || _remainingOnomatopoeiaList.Count == 0)
			return;
		
		int randomOnnomatopoeia = UnityEngine.Random.Range(0, _remainingOnomatopoeiaList.Count);
		
		GameObject onomatopoeiaFXGameObject = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(_remainingOnomatopoeiaList[randomOnnomatopoeia]);
		
		// If the FX manager gives no instance, the pool is left untouched.
		if (onomatopoeiaFXGameObject == null)
			return;
		
		// The instance takes the prefab's name so OnomatopoeiaHasBeenPlayed can find that prefab
		// again by name.
		onomatopoeiaFXGameObject.name = _remainingOnomatopoeiaList[randomOnnomatopoeia].name;
		
		_remainingOnomatopoeiaList.RemoveAt(randomOnnomatopoeia);
		
		Vector3 pos = transform.position;
		
		// Placed at a fixed offset from the character: 1 left, 2 up and 0.5 forward in world axes.
		onomatopoeiaFXGameObject.transform.position = pos+new Vector3(-1f, 2f, 0.5f);
		onomatopoeiaFXGameObject.GetComponent<OnomatopoeiaEffect>().Play(OnomatopoeiaHasBeenPlayed);
	}
	
	void OnomatopoeiaHasBeenPlayed(GameObject onomatopoeia)
	{
		// Returns the prefab to the pool by matching names; if two prefabs share a name, the first
		// match is the one added back.
		_remainingOnomatopoeiaList.Add(_onomatopoeiaList.Find( go => go.name == onomatopoeia.name));
	}
	
	#endregion
	
	DamageProperties _lastHitInfo;
	public DamageProperties LastHitInfo
	{
		get
		{
			return _lastHitInfo;
		}
		
		set
		{
			_lastHitInfo = value;
		}
	}
	
	/// <summary>
	/// Stores the hit and shows its number. An armor ratio of exactly 2 picks the critical
	/// animation and exactly 1 the normal one; any other ratio leaves the message type empty. Being
	/// in a forest consumes that cover on this hit. Then the feedback effect, hit sound and life
	/// bar are updated.
	/// </summary>
	public override void SpecificHit(DamageProperties info)
	{
		_lastHitInfo = info;
		
		string MessageType = string.Empty;
		
		if (ArmorDamageTypeRatio (info) == 2f) {
			MessageType = "HitCritiqueAnimation";
		} else if (ArmorDamageTypeRatio (info) == 1f) {
			MessageType = "HitNormalAnimation";
		}

		float forestRation = 0f;

		if (InForest) 
		{
			forestRation = _forestPercentageDamageMalus / 100f;
			_inForest = false;
		}

		// Only the displayed number is computed here. Example: with a malus of 25, Damage 40 and
		// both ratios at 1, the value is (int)(0.75 * 40) = 30.
		int damage = (int)((1f - forestRation)*(info.Damage*CoverRatio (info)*ArmorDamageTypeRatio (info)));
		
		// Any value above 9000 is shown as fixed text instead of the number.
		if (damage > 9000) 
		{
			CavemenSingleton.AnimatedTextManager.WriteText ("Over 9000!", MessageType, transform, PowerProjectileOffset);
		} 
		else 
		{
			CavemenSingleton.AnimatedTextManager.WriteText (damage.ToString (), MessageType, transform, PowerProjectileOffset);
		}
		
		_feedbackManager.PlayHitFeedback(info.PowerType);
		
		if(_soundEnemyHit != null)
			_soundEnemyHit.StartFx();
		else
		{
			Debug.LogWarning("Sound _soundEnemyHit is null");
		}
		
		if (_lifeFeedback!=null){
			_lifeFeedback.LifeHasChanged(hitPointProperties.HitPointRatio);
		}
	}

	/// <summary>
	/// Frees the grid cell first, marks this character for the beat progress text, then shows the
	/// damage the same way as SpecificHit. Next it raises OnDieAction and passes the power type to
	/// CharacterDeathEffect, which must be present on this GameObject, before switching to that
	/// controller.
	/// </summary>
	public override void SpecificDeath(DamageProperties info)
	{
		CurrentGridCell = null;
		_lastHitInfo = info;
		_lastEnemyHit = true;
		
		string MessageType = string.Empty;
		
		if (ArmorDamageTypeRatio (info) == 2f) {
			MessageType = "HitCritiqueAnimation";
		} else if (ArmorDamageTypeRatio (info) == 1f) {
			MessageType = "HitNormalAnimation";
		}
		
		float forestRation = 0f;
		
		if (InForest) 
		{
			forestRation = _forestPercentageDamageMalus / 100f;
			_inForest = false;
		}
		
		int damage = (int)((1f - forestRation)*(info.Damage*CoverRatio (info)*ArmorDamageTypeRatio (info)));
		
		if (damage > 9000) 
		{
			CavemenSingleton.AnimatedTextManager.WriteText ("Over 9000!", MessageType, transform, PowerProjectileOffset);
		} 
		else 
		{
			CavemenSingleton.AnimatedTextManager.WriteText (damage.ToString (), MessageType, transform, PowerProjectileOffset);
		}
		
		if(OnDieAction != null)
			OnDieAction(this);
		
		this.GetComponent<CharacterDeathEffect>().EffectType = info.PowerType;
		
		controller.SetNextController<CharacterDeathEffect>();
	}
	
	/// <summary>
	/// Static, so each subscriber hears the death of every character.
	/// </summary>
	public static event Action<Character> OnDieAction;
	
	/// <summary>
	/// Entering a forest cell gives the cover that the next hit uses up.
	/// </summary>
	void OnCharacterChangeTerrain(TerrainType terrainType, Character ch)
	{
		// Terrain events arrive for all characters, so only this one's are used; any terrain other
		// than forest clears the cover.
		if (ch == this)
			InForest = (terrainType == TerrainType.eForest);
	}
	
	/// <summary>
	/// Every subscribed character receives each beat, but only one whose death set _lastEnemyHit
	/// writes the progress, for example "3 / 10", and then clears the flag.
	/// </summary>
	void OnBeatMissionProgress (BeatMission mission, int progress)
	{
		if (_lastEnemyHit)
		{
			CavemenSingleton.AnimatedTextManager.WriteText (progress + " / " + mission.BeatProperties.BeatNumber,"MissionProgressFeedback", transform);
			_lastEnemyHit = false;
		}
	}

	
	/// <summary>
	/// Cleared by Reset; nothing in this class sets it to true.
	/// </summary>
	public bool Started;

}
