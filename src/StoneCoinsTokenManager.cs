using UnityEngine;

/// <summary>
/// Counts the stone coins picked up during the mission being played.
/// </summary>
public class StoneCoinsTokenManager : MonoBehaviour
{
  private int _levelStoneCoins;

  public int LevelStoneCoins
  {
    get { return _levelStoneCoins; }
  }

  public void AddStoneCoins(int stoneCoins)
  {
    _levelStoneCoins += stoneCoins;
  }

  private void Awake()
  {
    CavemenSingleton.StoneCoinsTokenManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.StoneCoinsTokenManager == this)
    {
      CavemenSingleton.StoneCoinsTokenManager = null;
    }
  }
}
