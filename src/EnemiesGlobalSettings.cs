using UnityEngine;

/// <summary>
/// Raises the enemies' hit points, damage and points with the current difficulty: each difficulty
/// level adds its percentage of the base value (base 20, 10% a level, level 2: 24).
/// </summary>
public class EnemiesGlobalSettings : MonoBehaviour
{
  [SerializeField]
  private float _hpPercentPerDifficulty = 10.0f;
  [SerializeField]
  private float _damagePercentPerDifficulty = 10.0f;
  [SerializeField]
  private float _pointsPercentPerDifficulty = 10.0f;

  void Awake()
  {
    CavemenSingleton.EnemiesGlobalSettings = this;
  }

  void OnDestroy()
  {
    if (CavemenSingleton.EnemiesGlobalSettings == this)
    {
      CavemenSingleton.EnemiesGlobalSettings = null;
    }
  }

  public float GetIncreasedHP(int baseHp)
  {
    return Increase(baseHp, _hpPercentPerDifficulty);
  }

  public float GetIncreasedDamage(int baseDamage)
  {
    return Increase(baseDamage, _damagePercentPerDifficulty);
  }

  public float GetIncreasedPoints(int basePoints)
  {
    return Increase(basePoints, _pointsPercentPerDifficulty);
  }

  private float Increase(int baseValue, float percentPerDifficulty)
  {
    int difficulty = CavemenSingleton.DifficultyManager.CurrentDifficulty;
    return baseValue * (1.0f + difficulty * percentPerDifficulty / 100.0f);
  }
}
