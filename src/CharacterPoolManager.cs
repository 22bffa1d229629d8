using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One pool of enemies per character type, beside the WaveManager. The pools are started when the
/// mission is known, with that mission's overridable attributes as their make and fetch functions.
/// </summary>
public class CharacterPoolManager : MonoBehaviour
{
  [Serializable]
  public class CharacterPool
  {
    public Character.ECharacterType characterType;
    public Pool pool = new Pool();
  }

  [SerializeField]
  private List<CharacterPool> _pools = new List<CharacterPool>();

  /// <summary>
  /// Starts every pool: a type with an entry for this mission in the list uses that entry's
  /// functions, the others the same functions without any override.
  /// </summary>
  public void AddOverridableCharacterAttributes(List<WaveManager.OverridableCharacterAttributes> attributes, WaveManager.EMission mission)
  {
    foreach (CharacterPool characterPool in _pools)
    {
      WaveManager.OverridableCharacterAttributes overridden = null;
      foreach (WaveManager.OverridableCharacterAttributes attribute in attributes)
      {
        if (attribute.overrideForMission == mission && attribute.eCharacterType == characterPool.characterType)
        {
          overridden = attribute;
          break;
        }
      }

      if (overridden == null)
      {
        overridden = new WaveManager.OverridableCharacterAttributes();
        overridden.overrideForMission = mission;
        overridden.eCharacterType = characterPool.characterType;
      }

      characterPool.pool.Start(gameObject, overridden.PoolInitializerFunction, overridden.PoolGetterFunction, Pool.DeactivateBasicFunction);
    }
  }

  public Pool GetPool(Character.ECharacterType characterType)
  {
    foreach (CharacterPool characterPool in _pools)
    {
      if (characterPool.characterType == characterType) return characterPool.pool;
    }

    Debug.LogError("[CharacterPoolManager] no pool for " + characterType);
    return null;
  }
}
