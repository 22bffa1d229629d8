/*
 * Holds the spawn settings for one enemy wave and paces its spawning. The owner calls Start and
 * then Update each frame. At each spawn tick Update raises WaveSpawnEvent with a rank size and
 * advances a virtual spawned count. Once that count reaches the total, the wave marks itself
 * finished, raises WaveEndEvent and, depending on its next-wave condition, raises TriggerEvent
 * once per Start. Real characters are reported through ActuallySpawnACharacter, so the wave can
 * count live units until they die or reach the end. WaveHistoryInfo snapshots these counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wave
{

	public enum ELootOverrideType {
		E_LOOT_OVERRIDE_TYPE_NONE,
		E_LOOT_OVERRIDE_TYPE_LAST_GUY,
		E_LOOT_OVERRIDE_TYPE_FIRST_GUY,
		E_LOOT_OVERRIDE_TYPE_RANDOM_GUY,
		E_LOOT_OVERRIDE_TYPE_ALL
	};

	private Wave.ELootOverrideType _lootOverrideType;
	private CratePattern _overridenLootPattern;
	private float _overridenLootChance;

	private LootProperties _overridenLootProperties;

	/// <summary>
	/// Pacing, condition and loot settings come from copy, while the character type, pattern
	/// category and both order lists come from the arguments. The loot pattern reference is reused
	/// from copy rather than instantiated again.
	/// </summary>
	public Wave(Wave copy, SpawnAndDestinationTemplate template, Character.ECharacterType characterType, WaveManager.WavePatternCategory patternCategoryDesc) {
		fTimeBetween = copy.fTimeBetween;
		_totalNumberOfUnits = copy._totalNumberOfUnits;
		numberOfCharInARank = copy.numberOfCharInARank;
		_nextWaveCondition = copy._nextWaveCondition;
		fWaveTimerTrigger = copy.fWaveTimerTrigger;
		_characterClass = copy._characterClass;
		_characterType = characterType;
		_preferedSDestinationZoneOrder = new List<DestinationZone.EDestinationZoneType>(template.preferedDestinationZoneOrder);
		// Keeps the template's preferred order first, then appends every enum value the template
		// left out.
		completeOrderList<DestinationZone.EDestinationZoneType>(ref _preferedSDestinationZoneOrder);
		_preferedSpawnPointOrder = new List<SpawnPoint.ESpawnPointType>(template.preferedSpawnPointOrder);
		completeOrderList<SpawnPoint.ESpawnPointType>(ref _preferedSpawnPointOrder);
		_lootOverrideType = copy._lootOverrideType;
		_overridenLootPattern = copy._overridenLootPattern;
		_overridenLootChance = copy._overridenLootChance;
		_overridenLootProperties = new LootProperties(_overridenLootPattern, _overridenLootChance);
		_wavePatternFrom = patternCategoryDesc;
	}

	public Wave. ELootOverrideType lootOverrideType { get {return _lootOverrideType;}}
	public LootProperties OverridenLootProperties {
		get {return _overridenLootProperties;}
	}

	public int totalNumberOfUnits {get {return _totalNumberOfUnits;}}
	public Character.ECharacterType characterType {get {return _characterType;}}

	public enum ENextWaveCondition {
		E_NEXT_WAVE_CONDITION_TIMER,
		E_NEXT_WAVE_CONDITION_FINISHED,
		E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT,
		E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT_FROM_THIS_WAVE,
		E_NEXT_WAVE_CONDITION_MANUAL
	};

	public Wave.ENextWaveCondition nextWaveCondition { get { return _nextWaveCondition; } }

	public delegate void TriggerNextWaveCallback(Wave sender);
	public delegate void WaveEndCallback(Wave sender);
	public delegate void WaveSpawnCallback(Wave sender, int nbChar);

	public event TriggerNextWaveCallback TriggerEvent;
	public event WaveSpawnCallback WaveSpawnEvent;
	public event WaveEndCallback WaveEndEvent;

	public Character.ECharacterClass characterClass { get { return _characterClass; } }

	private float fTimeBetween = 0.5f;
	private int _totalNumberOfUnits = 10;
	private int numberOfCharInARank = 3;

	private float fWaveTimerTrigger = 1;
	private List<DestinationZone.EDestinationZoneType> _preferedSDestinationZoneOrder = new List<DestinationZone.EDestinationZoneType>();
	public List<DestinationZone.EDestinationZoneType> preferedDestinationZoneOrder { get { return _preferedSDestinationZoneOrder; } }

	private List<SpawnPoint.ESpawnPointType> _preferedSpawnPointOrder = new List<SpawnPoint.ESpawnPointType>();
	public List<SpawnPoint.ESpawnPointType> preferedSpawnPointOrder { get { return _preferedSpawnPointOrder; } }

	/// <summary>
	/// True once finished and the trigger has fired, or once finished under NOT_ANYONE_LEFT or
	/// MANUAL.
	/// </summary>
	public bool CanBeDisposed { get {
		return bFinished && (bTrigger || _nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT || _nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_MANUAL);
	}}

	public bool Finished { get { return bFinished; }}
	/// <summary>
	/// The count grows by whole ranks, so it can pass the total: with 10 units and ranks of 3 it
	/// goes 3, 6, 9, 12.
	/// </summary>
	public bool lastSpawn { get { return virtualCurrentNumberOfSpawnedUnits >= _totalNumberOfUnits; } }
	/// <summary>
	/// True before the first tick (count 0) and right after it (count 3 with ranks of 3).
	/// </summary>
	public bool firstSpawn { get { return virtualCurrentNumberOfSpawnedUnits <= numberOfCharInARank; } }
	/// <summary>
	/// Tests whether index lies in the last rank, [count - rank, count): with count 12 and rank 3
	/// that is indices 9 to 11.
	/// </summary>
	public bool LastSpawnContainsIndex (int index) {
		return (virtualCurrentNumberOfSpawnedUnits - numberOfCharInARank <= index) && (virtualCurrentNumberOfSpawnedUnits > index);
	}

	int virtualCurrentNumberOfSpawnedUnits = 0;
	float fNextSpawnTime = 0;
	float fWaveTimer = 0;

	int numberOfActiveEnemiesInThisWave = 0;

	bool bFinished = false;
	bool bTrigger = false;

	public static int WaveCounter = 0;
	private Character.ECharacterType _characterType;

	private Wave.ENextWaveCondition _nextWaveCondition = Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_FINISHED;
	private Character.ECharacterClass _characterClass = Character.ECharacterClass.E_CHARACTER_CLASS_LIGHT;

	/// <summary>
	/// Builds a set of all enum values and removes those already listed. The remainder is appended
	/// in the set's enumeration order, and existing entries and duplicates stay untouched.
	/// </summary>
	private static void completeOrderList<EnumType>(ref List<EnumType> incompleteOrder){
		HashSet<EnumType> set = new HashSet<EnumType>();
		
		System.Array values = System.Enum.GetValues(typeof(EnumType));
		
		foreach(EnumType val in values)
		{
			set.Add(val);
		}
		
		foreach(EnumType val in incompleteOrder)
		{
			set.Remove(val);
		}
		
		foreach(EnumType val in set)
		{
			incompleteOrder.Add(val);
		}
	}

	public int WaveId;

	public WaveManager.WavePatternCategory _wavePatternFrom; 

	/// <summary>
	/// Each call takes a fresh WaveId from the static counter, even when the same wave restarts.
	/// </summary>
	public void Start () {
		virtualCurrentNumberOfSpawnedUnits = 0;
		fWaveTimer = 0;
		fNextSpawnTime = 0;
		numberOfActiveEnemiesInThisWave = 0;
		bFinished = false;
		bTrigger = false;
		WaveId = WaveCounter ;
		WaveCounter++;
	}

	public void Update () {
		fWaveTimer += Time.deltaTime;

		// fNextSpawnTime starts at 0, so the first Update spawns at once.
		if (fWaveTimer >= fNextSpawnTime) {
			// Finishing also requires a WaveEndEvent listener; without one, bFinished stays false.
			if (virtualCurrentNumberOfSpawnedUnits >= _totalNumberOfUnits && WaveEndEvent != null) {
				bFinished = true;
				WaveEndEvent(this);

				if (_nextWaveCondition == ENextWaveCondition.E_NEXT_WAVE_CONDITION_FINISHED || _nextWaveCondition == ENextWaveCondition.E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT)
					FireTriggerNextWaveEvent();
			}

			// Rank size is clamped to the units remaining, with at least 1: total 10, rank 3 and
			// count 9 give nb = 1.
			int nb = Mathf.Clamp(numberOfCharInARank, 1, _totalNumberOfUnits - virtualCurrentNumberOfSpawnedUnits);
			// Adds the full rank size rather than nb, so the count tracks ticks times rank.
			virtualCurrentNumberOfSpawnedUnits += numberOfCharInARank;
			// The next tick is scheduled from the previous scheduled time, not the current time,
			// and each Update handles at most one tick.
			fNextSpawnTime += fTimeBetween;

			if (WaveSpawnEvent != null)
				WaveSpawnEvent(this, nb);
		}

		// The && binds tighter than ||, so these are two separate tests. TIMER fires once
		// fWaveTimerTrigger seconds have passed since Start. NOT_ANYONE_LEFT_FROM_THIS_WAVE fires
		// once every unit has been virtually spawned and the live count has dropped to zero.
		if ( _nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_TIMER && fWaveTimer >= fWaveTimerTrigger || 
			_nextWaveCondition == Wave.ENextWaveCondition.E_NEXT_WAVE_CONDITION_NOT_ANYONE_LEFT_FROM_THIS_WAVE && numberOfActiveEnemiesInThisWave <= 0 && virtualCurrentNumberOfSpawnedUnits >= _totalNumberOfUnits) {
			FireTriggerNextWaveEvent();
		}
	}

	/// <summary>
	/// Counts one live character and subscribes, so its death or arrival lowers the count again.
	/// </summary>
	public void ActuallySpawnACharacter(Character ch) {
		numberOfActiveEnemiesInThisWave++;
		ch.SomethingHappenToThisCharacter += SomethingHappenedToACharacterOfThisWave;
	}

	/// <summary>
	/// Logging does not stop execution, so a null construct or template still fails on the next
	/// access. The order lists stay empty and the loot properties stay null.
	/// </summary>
	public static Wave FromWaveConstructor (WaveConstructor construct) {
		Wave toReturn = new Wave();

		if (construct == null)
			Debug.LogError("null");
		if (construct.template == null)
			Debug.LogError("null");

		toReturn.fTimeBetween = construct.template.timeBetween;
		toReturn._totalNumberOfUnits = construct.template.totalNumberOfUnits;
		toReturn.numberOfCharInARank = construct.template.numberOfCharInARank;
		toReturn._characterClass = construct.template.characterClass;
		toReturn._nextWaveCondition = construct.nextWaveCondition;
		toReturn.fWaveTimerTrigger = construct.waveTimer;

		toReturn._lootOverrideType = construct.OverrideLootMethod;
		if (construct.OverrideLootMethod == ELootOverrideType.E_LOOT_OVERRIDE_TYPE_NONE)
			toReturn._overridenLootPattern = null;
		else
			toReturn._overridenLootPattern = (CratePattern)GameObject.Instantiate(construct.OverridenLootPattern);
		
		toReturn._overridenLootChance = construct.OverridenLootChance;
		return toReturn;
	}

	/// <summary>
	/// Uses the field defaults: 0.5 s between ranks, 10 units, ranks of 3, the FINISHED condition
	/// and the LIGHT class. Both order lists are filled with every enum value.
	/// </summary>
	public static Wave DefaultWave () {
		Wave toReturn = new Wave ();
		completeOrderList(ref toReturn._preferedSDestinationZoneOrder);
		completeOrderList(ref toReturn._preferedSpawnPointOrder);
		return toReturn;
	}

	public Wave() {
		_lootOverrideType = ELootOverrideType.E_LOOT_OVERRIDE_TYPE_NONE;
		_overridenLootProperties = null;
	}

	void SomethingHappenedToACharacterOfThisWave(GameObject go, Character.ECharacterEventType eEventType)
	{
		// Only these two events end a character's part in the wave; unsubscribing makes each
		// character decrement the count only once.
		if (eEventType == Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED
			|| eEventType == Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END )
		{
			numberOfActiveEnemiesInThisWave--;
			go.GetComponent<Character>().SomethingHappenToThisCharacter -= SomethingHappenedToACharacterOfThisWave;
		}
	}
	
	void FireTriggerNextWaveEvent() {
		// With no listener, bTrigger stays false, so a later call can still fire.
		if (!bTrigger && TriggerEvent != null) {
			bTrigger = true;
			TriggerEvent(this);

		}
	}

	public override string ToString ()
	{
		return WaveId + ": ( Wave : has spawned " + virtualCurrentNumberOfSpawnedUnits + " units, bFinished " + bFinished + " bTriggered " + bTrigger + " triggerNextWaveCalled . Next Wave Cond " + nextWaveCondition + " ). From Wave Pattern " + _wavePatternFrom.category + ". For character " + _wavePatternFrom.characterType;
	}

	/// <summary>
	/// Copies the current counters and id into a detached snapshot.
	/// </summary>
	public WaveHistoryInfo CreateHistoryInfo() {
		return new WaveHistoryInfo {
			ActiveUnits = numberOfActiveEnemiesInThisWave,
			Finished = bFinished,
			SpawnedUnits = virtualCurrentNumberOfSpawnedUnits,
			Trigger = bTrigger,
			WaveId = WaveId
		};
	}
}

public class WaveHistoryInfo {
	public int WaveId;
	public int SpawnedUnits;
	public bool Finished;
	public bool Trigger;
	public int ActiveUnits;
	public override string ToString ()
	{
		// Formats as id, then spawned/active/finished/triggered.
		return "" + WaveId + ") " + SpawnedUnits + "/" + ActiveUnits + "/" + Finished + "/" + Trigger;
	}
}
