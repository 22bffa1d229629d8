using System;
using UnityEngine;

/// <summary>
/// A passive food regeneration: while it is enabled the hut gets its food back a little at a time
/// during play, and its start and end are announced so the hut can show its feedback.
/// </summary>
public class PassiveFoodRegenController : MonoBehaviour
{
  public static event Action OnActivate;
  public static event Action OnDeactivate;

  [SerializeField]
  private int _foodPerTick = 1;
  [SerializeField]
  private float _tickDuration = 2.0f;

  private float _tickTimer = 0.0f;

  void OnEnable()
  {
    _tickTimer = 0.0f;
    if (OnActivate != null)
    {
      OnActivate();
    }
  }

  void OnDisable()
  {
    if (OnDeactivate != null)
    {
      OnDeactivate();
    }
  }

  void Update()
  {
    if (!CavemenSingleton.InGameFlow.InGame || CavemenSingleton.Hut == null)
    {
      return;
    }

    _tickTimer += Time.deltaTime;
    // Leftover time carries over, so the rate stays one tick per duration.
    if (_tickTimer >= _tickDuration)
    {
      _tickTimer -= _tickDuration;
      CavemenSingleton.Hut.Heal(_foodPerTick);
    }
  }
}
