using UnityEngine;

/// <summary>
/// Air support of the scene: a support launched stays busy until it has arrived and done its work,
/// and no other can be asked meanwhile.
/// </summary>
public class AirSupportManager : MonoBehaviour
{
  [SerializeField]
  private float _supportDuration = 10.0f;

  private GameplayTimer _supportTimer;

  private static AirSupportManager _instance;
  public static AirSupportManager Instance
  {
    get { return _instance; }
  }

  public bool LaunchedOrWaiting
  {
    get { return _supportTimer.inTimer; }
  }

  void Awake()
  {
    _instance = this;
    _supportTimer = new GameplayTimer();
    _supportTimer.TimerDuration = _supportDuration;
    _supportTimer.timerEndedEvent += OnSupportEnded;
    _supportTimer.Stop();
  }

  void OnDestroy()
  {
    if (_instance == this)
    {
      _instance = null;
    }
  }

  public void LaunchSupport()
  {
    _supportTimer.ResetTimer();
    _supportTimer.StartTimer();
  }

  void Update()
  {
    if (CavemenSingleton.InGameFlow.InGame && _supportTimer.inTimer)
    {
      _supportTimer.Update();
    }
  }

  private void OnSupportEnded()
  {
    _supportTimer.Stop();
  }
}
