using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Values the player's deck: each power card is worth its rarity's score times its strength, each
/// passive card a fixed score. The deck value is the sum of both scores.
/// </summary>
public class PlayerCardAutoSelection : MonoBehaviour
{
  /// <summary>
  /// Indexed by PowerCard.ERarity: COMMON, RARE, ELITE.
  /// </summary>
  [SerializeField]
  private int[] _powerCardScoreByRarity = new int[] { 1, 2, 4 };
  [SerializeField]
  private int _passiveCardScore = 2;

  private void Awake()
  {
    CavemenSingleton.PlayerCardAutoSelection = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.PlayerCardAutoSelection == this)
    {
      CavemenSingleton.PlayerCardAutoSelection = null;
    }
  }

  public int GetPassiveCardsScore()
  {
    if (CavemenSingleton.DeckManager == null)
    {
      return 0;
    }
    return CavemenSingleton.DeckManager.PassiveCards.Count * _passiveCardScore;
  }

  public int GetPowerCardsScore()
  {
    if (CavemenSingleton.DeckManager == null)
    {
      return 0;
    }
    int score = 0;
    foreach (PowerCard card in CavemenSingleton.DeckManager.PowerCards)
    {
      int rarityIndex = Mathf.Clamp((int)card.Rarity, 0, _powerCardScoreByRarity.Length - 1);
      score += _powerCardScoreByRarity[rarityIndex] * card.Strength;
    }
    return score;
  }
}
