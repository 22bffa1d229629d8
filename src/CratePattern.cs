using UnityEngine;

/// <summary>
/// A data asset: what a crate gives when it is opened.
/// </summary>
public class CratePattern : ScriptableObject
{
  public enum ERewardType
  {
    REWARD_TYPE_HEALTH,
    REWARD_TYPE_WAR_GOODIES,
  }

  public ERewardType rewardType = ERewardType.REWARD_TYPE_HEALTH;
  public int amount = 1;
}
