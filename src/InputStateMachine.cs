using UnityEngine;

/// <summary>
/// Which kind of input the player is using: the last one seen, touches or the mouse (touch until
/// the mouse is used).
/// </summary>
public class InputStateMachine
{
  public enum InputType
  {
    TOUCH,
    PC
  }

  private static InputType _lastInputType = InputType.TOUCH;

  public static InputType CurrentInputType
  {
    get
    {
      if (Input.touchCount > 0)
      {
        _lastInputType = InputType.TOUCH;
      }
      else if (Input.GetMouseButton(0))
      {
        _lastInputType = InputType.PC;
      }
      return _lastInputType;
    }
  }
}
