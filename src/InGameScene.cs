using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game scene as the HUD, the bunker and the ranges reach it: their shared objects through an
/// accessor, and the pause, exit and in-game state, which is the one of CavemenInGameFlow and
/// MenuFlow: pausing here pauses the game flow, and the flows' events are announced here too.
/// </summary>
public class InGameScene : MonoBehaviour
{
  /// <summary>
  /// A hold on the scene's shared objects; once dismissed it gives the scene no longer.
  /// </summary>
  public class InGameSceneAccessor
  {
    private InGameScene _scene;

    public InGameSceneAccessor(InGameScene scene)
    {
      _scene = scene;
    }

    public InGameScene InGameSceneInstance
    {
      get { return _scene; }
    }

    public void DismissAccessor()
    {
      _scene = null;
    }
  }

  private static InGameScene _instance;

  public static event Action PauseEvent;
  public static event Action ResumeEvent;
  public static event Action StartExitInGameSceneEvent;

  private Bunker _bunker;
  private HUDInGameBFFControl _hudInGame;
  private Dictionary<RangeData.ERange, RangeFeedback> _ranges = new Dictionary<RangeData.ERange, RangeFeedback>();

  public Bunker BunkerInstance
  {
    get { return _bunker; }
    set { _bunker = value; }
  }

  public HUDInGameBFFControl HudInGameInstance
  {
    get { return _hudInGame; }
    set { _hudInGame = value; }
  }

  public static bool IsInGame
  {
    get { return CavemenSingleton.MenuFlow != null && CavemenSingleton.MenuFlow.InGame; }
  }

  public static bool Paused
  {
    get { return CavemenSingleton.InGameFlow != null && CavemenSingleton.InGameFlow.Paused; }
  }

  public static void Pause()
  {
    CavemenSingleton.InGameFlow.Pause();
  }

  public static void Resume()
  {
    CavemenSingleton.InGameFlow.Resume();
  }

  public static InGameSceneAccessor GetInGameSceneAccessor()
  {
    return new InGameSceneAccessor(_instance);
  }

  public void RegisterRange(RangeData.ERange eRange, RangeFeedback range)
  {
    _ranges[eRange] = range;
  }

  public RangeFeedback GetRange(RangeData.ERange eRange)
  {
    RangeFeedback range;
    _ranges.TryGetValue(eRange, out range);
    return range;
  }

  /// <summary>
  /// The pause panel's resume button: the panel closes and the game goes on.
  /// </summary>
  private void ResumeButtonClick()
  {
    NavigationManager.SetActiveState(_hudInGame.pausePanel.transform, false);
    Resume();
  }

  void Awake()
  {
    _instance = this;
    CavemenSingleton.InGameFlow.PauseEvent += OnFlowPause;
    CavemenSingleton.InGameFlow.ResumeEvent += OnFlowResume;
    CavemenSingleton.MenuFlow.StartExitInGameSceneEvent += OnStartExitScene;
  }

  void OnDestroy()
  {
    if (_instance == this)
    {
      _instance = null;
    }
    if (CavemenSingleton.InGameFlow != null)
    {
      CavemenSingleton.InGameFlow.PauseEvent -= OnFlowPause;
      CavemenSingleton.InGameFlow.ResumeEvent -= OnFlowResume;
    }
    if (CavemenSingleton.MenuFlow != null)
    {
      CavemenSingleton.MenuFlow.StartExitInGameSceneEvent -= OnStartExitScene;
    }
  }

  private void OnFlowPause()
  {
    if (PauseEvent != null)
    {
      PauseEvent();
    }
  }

  private void OnFlowResume()
  {
    if (ResumeEvent != null)
    {
      ResumeEvent();
    }
  }

  private void OnStartExitScene()
  {
    if (StartExitInGameSceneEvent != null)
    {
      StartExitInGameSceneEvent();
    }
  }
}
