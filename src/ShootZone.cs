using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A destination zone with shoot spots: the points of the DestinationPathArray beside it, one per
/// destination spline of its path. A spot is held by one character from its spawn until it really
/// dies or reaches the end.
/// </summary>
public class ShootZone : DestinationZone
{
  private List<Character> _spotOwners = new List<Character>();

  public int AvailablePositionCount
  {
    get
    {
      int count = 0;
      foreach (Character owner in _spotOwners)
      {
        if (owner == null) count++;
      }
      return count;
    }
  }

  public override bool CanReceiveACharacter
  {
    get { return AvailablePositionCount > 0; }
  }

  protected override void Awake()
  {
    base.Awake();
    DestinationPathArray spots = GetComponent<DestinationPathArray>();
    if (spots != null)
    {
      for (int i = 0; i < spots.points.Count; i++)
      {
        _spotOwners.Add(null);
      }
    }
  }

  public override int TakeAShootSpot(Character character)
  {
    List<int> freeSpots = new List<int>();
    for (int i = 0; i < _spotOwners.Count; i++)
    {
      if (_spotOwners[i] == null) freeSpots.Add(i);
    }
    if (freeSpots.Count == 0) return -1;

    int spot = freeSpots[UnityEngine.Random.Range(0, freeSpots.Count)];
    _spotOwners[spot] = character;
    character.SomethingHappenToThisCharacter += ReleaseSpot;
    return spot;
  }

  private void ReleaseSpot(GameObject go, Character.ECharacterEventType eEventType)
  {
    if (eEventType != Character.ECharacterEventType.E_CHARACTER_EVENT_REALLY_DIED && eEventType != Character.ECharacterEventType.E_CHARACTER_EVENT_HAS_ARRIVED_END)
      return;

    Character character = go.GetComponent<Character>();
    character.SomethingHappenToThisCharacter -= ReleaseSpot;
    int spot = _spotOwners.IndexOf(character);
    if (spot >= 0) _spotOwners[spot] = null;
  }
}
