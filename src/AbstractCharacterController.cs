using UnityEngine;

/// <summary>
/// One state of a character (spawn, wait, walk, shoot, die...). The character's ControllerManager
/// keeps exactly one of them enabled; each works in its own OnEnable/Update.
/// </summary>
public abstract class AbstractCharacterController : MonoBehaviour
{
  private Character _character;
  private CavemenInGameFlow _inGameFlow;

  /// <summary>
  /// The character this controller drives, on the same GameObject.
  /// </summary>
  protected Character Character
  {
    get { return _character; }
  }

  private void Awake()
  {
    _character = GetComponent<Character>();

    // Pause and resume reach every controller, enabled or not, for the life of the character.
    _inGameFlow = CavemenSingleton.InGameFlow;
    _inGameFlow.PauseEvent += SpecificOnPause;
    _inGameFlow.ResumeEvent += SpecificOnResume;

    SpecificAwake();
  }

  private void OnDestroy()
  {
    _inGameFlow.PauseEvent -= SpecificOnPause;
    _inGameFlow.ResumeEvent -= SpecificOnResume;
  }

  protected virtual void SpecificAwake()
  {
  }

  public abstract void SpecificOnPause();

  public abstract void SpecificOnResume();
}
