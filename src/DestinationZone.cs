using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The end of a HexagonalPath (on the same object): enemies given this zone walk that path to it.
/// A plain zone has no shoot spots: a character entering it shoots from where it stands.
/// Zones raise WaveManager's readiness count in Awake and lower it in Start, after registering.
/// </summary>
public class DestinationZone : MonoBehaviour
{
  public enum EDestinationZoneType
  {
    E_DESTINATION_ZONE_TYPE_LEFT,
    E_DESTINATION_ZONE_TYPE_CENTER,
    E_DESTINATION_ZONE_TYPE_RIGHT,
  }

  [SerializeField]
  private EDestinationZoneType _destinationZoneType = EDestinationZoneType.E_DESTINATION_ZONE_TYPE_CENTER;

  public EDestinationZoneType DestinationZoneType
  {
    get { return _destinationZoneType; }
  }

  public HexagonalPath Path
  {
    get { return GetComponent<HexagonalPath>(); }
  }

  /// <summary>
  /// Whether one more character can be sent here.
  /// </summary>
  public virtual bool CanReceiveACharacter
  {
    get { return true; }
  }

  protected virtual void Awake()
  {
    WaveManager.NbDestinationZoneAndSpawnPointAwakenButNotStarted++;
  }

  protected virtual void Start()
  {
    CavemenSingleton.WaveManagerInstance.registerADestinationZone(this);
    WaveManager.NbDestinationZoneAndSpawnPointAwakenButNotStarted--;
  }

  /// <summary>
  /// Gives the character its spot in this zone and returns its index, or -1 when the zone has no
  /// spots (the character then shoots from where it enters).
  /// </summary>
  public virtual int TakeAShootSpot(Character character)
  {
    return -1;
  }

  public void CharacterEntersTheDestinationZone(GameObject character)
  {
    Character ch = character.GetComponent<Character>();
    // Without a spot there is nothing more to walk: the character starts shooting here.
    if (ch.ShootProperties.shootSpot == -1)
    {
      ch.CharacterState = Character.ECharacterState.E_CHARACTER_STATE_SHOOTING;
    }
  }
}
