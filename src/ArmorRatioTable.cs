using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's damage ratios per armor type and hit effect: 2 is a critical hit, 1 a normal one;
/// a pair without an entry is normal.
/// </summary>
public class ArmorRatioTable : MonoBehaviour
{
  [Serializable]
  public class ArmorRatio
  {
    public HittableArmorType armorType;
    public PowerCard.EEffectType effectType;
    public float ratio = 1.0f;
  }

  [SerializeField]
  private List<ArmorRatio> _ratios = new List<ArmorRatio>();

  private static ArmorRatioTable _instance;
  public static ArmorRatioTable Instance
  {
    get { return _instance; }
  }

  void Awake()
  {
    _instance = this;
  }

  void OnDestroy()
  {
    if (_instance == this)
    {
      _instance = null;
    }
  }

  public float GetRatio(HittableArmorType armorType, PowerCard.EEffectType effectType)
  {
    foreach (ArmorRatio entry in _ratios)
    {
      if (entry.armorType == armorType && entry.effectType == effectType)
      {
        return entry.ratio;
      }
    }
    return 1.0f;
  }
}
