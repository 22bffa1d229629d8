using UnityEngine;

/// <summary>
/// The HUD's row of card effects in play: it shows the food-regeneration icon while a passive food
/// regeneration is active (counting several at once).
/// </summary>
public class HUDInGameCardEffectManager : MonoBehaviour
{
  [SerializeField]
  private GameObject _foodRegenIcon;

  private int _foodRegenCount = 0;

  void Awake()
  {
    CavemenSingleton.HUDInGameCardEffectManager = this;
    PassiveFoodRegenController.OnActivate += OnFoodRegenActivate;
    PassiveFoodRegenController.OnDeactivate += OnFoodRegenDeactivate;
    _foodRegenIcon.SetActive(false);
  }

  void OnDestroy()
  {
    if (CavemenSingleton.HUDInGameCardEffectManager == this)
    {
      CavemenSingleton.HUDInGameCardEffectManager = null;
    }
    PassiveFoodRegenController.OnActivate -= OnFoodRegenActivate;
    PassiveFoodRegenController.OnDeactivate -= OnFoodRegenDeactivate;
  }

  private void OnFoodRegenActivate()
  {
    _foodRegenCount++;
    _foodRegenIcon.SetActive(true);
  }

  private void OnFoodRegenDeactivate()
  {
    _foodRegenCount--;
    if (_foodRegenCount <= 0)
    {
      _foodRegenCount = 0;
      _foodRegenIcon.SetActive(false);
    }
  }
}
