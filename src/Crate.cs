using UnityEngine;
using System;

/// <summary>
/// A crate on the field; opening it earns its pattern's reward once, announced to every listener
/// (the hut and bunker heal on health, the wave manager counts war goodies).
/// </summary>
public class Crate : MonoBehaviour
{
  public static event Action<Crate, CratePattern.ERewardType, int> RewardHasBeenEarnedEvent;

  [SerializeField]
  private CratePattern _pattern;

  private bool _opened;

  void OnEnable()
  {
    _opened = false;
  }

  public void Open()
  {
    if (_opened || _pattern == null) return;

    _opened = true;
    if (RewardHasBeenEarnedEvent != null) RewardHasBeenEarnedEvent(this, _pattern.rewardType, _pattern.amount);
    gameObject.SetActive(false);
  }
}
