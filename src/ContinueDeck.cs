using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The power cards the player is given when continuing a lost mission, added to the deck on each
/// continue.
/// </summary>
public class ContinueDeck : MonoBehaviour
{
  [SerializeField]
  private List<PowerCard> _continueCards = new List<PowerCard>();

  void Awake()
  {
    CavemenSingleton.ContinueDeckInstance = this;
  }

  void OnDestroy()
  {
    if (CavemenSingleton.ContinueDeckInstance == this) CavemenSingleton.ContinueDeckInstance = null;
  }

  public void HandleContinueDeck()
  {
    foreach (PowerCard card in _continueCards)
    {
      CavemenSingleton.DeckManager.AddCardToDeck(card);
    }
  }
}
