using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Where the waves of one character class come in. A spawn point serves one wave at a time: on each
/// of its spawn events it takes characters from the WaveManager's pools, sends each along the path
/// of a destination zone (the wave's preferred zone types first) with a shoot spot there, and starts
/// it with CharacterControllerSpawn. When its wave ends it is free again and says so, so a waiting
/// wave can be handed to it.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
  public enum ESpawnPointType
  {
    E_SPAWN_POINT_TYPE_LEFT,
    E_SPAWN_POINT_TYPE_CENTER,
    E_SPAWN_POINT_TYPE_RIGHT,
  }

  public enum ESpawnPointState
  {
    FREE,
    BUSY,
  }

  public delegate void SpawnPointIsAvailable(SpawnPoint sp);
  public static event SpawnPointIsAvailable spawnPointIsAvailableEvent;

  [SerializeField]
  private ESpawnPointType _spawnPointType = ESpawnPointType.E_SPAWN_POINT_TYPE_CENTER;
  [SerializeField]
  private Character.ECharacterClass _characterClass = Character.ECharacterClass.E_CHARACTER_CLASS_LIGHT;

  private ESpawnPointState _spawnPointState = ESpawnPointState.FREE;
  private Wave _currentWave;
  private List<DestinationZone> _destinationZones = new List<DestinationZone>();

  public ESpawnPointType SpawnPointType
  {
    get { return _spawnPointType; }
  }

  public ESpawnPointState SpawnPointState
  {
    get { return _spawnPointState; }
  }

  public Character.ECharacterClass CharacterClass
  {
    get { return _characterClass; }
  }

  public Wave CurrentWave
  {
    get { return _currentWave; }
  }

  void Awake()
  {
    WaveManager.NbDestinationZoneAndSpawnPointAwakenButNotStarted++;
  }

  void Start()
  {
    CavemenSingleton.WaveManagerInstance.registerASpawnPoint(this);
    WaveManager.NbDestinationZoneAndSpawnPointAwakenButNotStarted--;
  }

  void OnDestroy()
  {
    if (_currentWave != null) ReleaseWave(_currentWave);
  }

  public void registerADestinationZone(DestinationZone dz)
  {
    if (!_destinationZones.Contains(dz)) _destinationZones.Add(dz);
  }

  public void SpawnWave(Wave wave)
  {
    _currentWave = wave;
    _spawnPointState = ESpawnPointState.BUSY;
    wave.WaveSpawnEvent += SpawnCharacters;
    wave.WaveEndEvent += WaveHasEnded;
  }

  private void SpawnCharacters(Wave wave, int nbChar)
  {
    for (int i = 0; i < nbChar; i++)
    {
      SpawnACharacter(wave);
    }
  }

  private void SpawnACharacter(Wave wave)
  {
    WaveManager waveManager = CavemenSingleton.WaveManagerInstance;

    DestinationZone zone = GetADestinationZone(wave.preferedDestinationZoneOrder);
    if (zone == null)
    {
      waveManager.characterNotSpawned(this, WaveManager.ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_NO_SHOOTZONE);
      return;
    }

    GameObject go = waveManager.GetACharacter(wave.characterType);
    if (go == null)
    {
      waveManager.characterNotSpawned(this, WaveManager.ENotSpawnedCause.E_NOT_SPAWNED_CAUSE_EMPTY_POOL);
      return;
    }

    Character ch = go.GetComponent<Character>();
    ch.Reset();
    go.transform.position = transform.position;

    ch.ShootProperties.shootZoneDestination = zone;
    ch.ShootProperties.shootSpot = zone.TakeAShootSpot(ch);
    if (zone is NoStopShootZone)
    {
      ch.ShootProperties.noStopShootZone = (NoStopShootZone)zone;
      ch.ShootProperties.noStopShootSpot = ch.ShootProperties.shootSpot;
    }
    go.GetComponent<CharacterControllerWalking>().AssociatedPath = zone.Path;
    ch.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_WALKING;

    wave.ActuallySpawnACharacter(ch);
    ch.controller.SetNextController<CharacterControllerSpawn>();
  }

  /// <summary>
  /// The first zone type in the order that has a zone with room wins; among its zones with room,
  /// one is drawn at random.
  /// </summary>
  private DestinationZone GetADestinationZone(List<DestinationZone.EDestinationZoneType> order)
  {
    foreach (DestinationZone.EDestinationZoneType type in order)
    {
      List<DestinationZone> candidates = new List<DestinationZone>();
      foreach (DestinationZone zone in _destinationZones)
      {
        if (zone != null && zone.DestinationZoneType == type && zone.CanReceiveACharacter) candidates.Add(zone);
      }

      if (candidates.Count > 0) return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }
    return null;
  }

  private void WaveHasEnded(Wave wave)
  {
    ReleaseWave(wave);
    if (spawnPointIsAvailableEvent != null) spawnPointIsAvailableEvent(this);
  }

  private void ReleaseWave(Wave wave)
  {
    wave.WaveSpawnEvent -= SpawnCharacters;
    wave.WaveEndEvent -= WaveHasEnded;
    _currentWave = null;
    _spawnPointState = ESpawnPointState.FREE;
  }
}
