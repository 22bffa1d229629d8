using UnityEngine;

/// <summary>
/// One state of a character (spawn, wait, walk, shoot, die...). The character's ControllerManager
/// keeps exactly one of them enabled; each works in its own OnEnable/Update.
/// </summary>
public abstract class AbstractCharacterController : MonoBehaviour
{
  private Character _character;

  /// <summary>
  /// The character this controller drives, on the same GameObject. Read on first use, since the
  /// character's own Awake can disable this controller before this Awake has run.
  /// </summary>
  protected Character Character
  {
    get
    {
      if (_character == null)
      {
        _character = GetComponent<Character>();
      }
      return _character;
    }
  }

  private void Awake()
  {
    _character = GetComponent<Character>();

    // Pause and resume reach every controller, enabled or not, for the life of the character.
    if (CavemenSingleton.InGameFlow != null)
    {
      _inGameFlow = CavemenSingleton.InGameFlow;
      _inGameFlow.PauseEvent += SpecificOnPause;
      _inGameFlow.ResumeEvent += SpecificOnResume;
    }

    SpecificAwake();
  }

  private void OnDestroy()
  {
    if (_inGameFlow != null)
    {
      _inGameFlow.PauseEvent -= SpecificOnPause;
      _inGameFlow.ResumeEvent -= SpecificOnResume;
      _inGameFlow = null;
    }
  }

  private CavemenInGameFlow _inGameFlow;

  protected virtual void SpecificAwake()
  {
  }

  public abstract void SpecificOnPause();

  public abstract void SpecificOnResume();
}
