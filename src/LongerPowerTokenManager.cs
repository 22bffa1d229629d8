using UnityEngine;

/// <summary>
/// Keeps the power cards' duration timers paused while a longer-power token's time runs; tokens
/// looted one after the other add their durations.
/// </summary>
public class LongerPowerTokenManager : MonoBehaviour
{
  private float _blockTimeLeft = 0.0f;

  public bool PowerTimerBlocked
  {
    get { return _blockTimeLeft > 0.0f; }
  }

  private void Awake()
  {
    CavemenSingleton.LongerPowerTokenManager = this;
  }

  private void OnDestroy()
  {
    if (CavemenSingleton.LongerPowerTokenManager == this)
    {
      CavemenSingleton.LongerPowerTokenManager = null;
    }
  }

  public void BlockPowerTimer(float duration)
  {
    _blockTimeLeft += duration;
  }

  private void Update()
  {
    if (!CavemenSingleton.InGameFlow.InGame || _blockTimeLeft <= 0.0f)
    {
      return;
    }
    _blockTimeLeft = Mathf.Max(0.0f, _blockTimeLeft - Time.deltaTime);
  }
}
