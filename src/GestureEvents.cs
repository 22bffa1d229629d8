using System;

/// <summary>
/// The steps of one gesture, raised by the input controller: begin (its listener answers whether it
/// takes the gesture), move, cancel and end.
/// </summary>
public class GestureEvents
{
  public event Func<bool> begin;
  public event Action move;
  public event Action cancel;
  public event Action end;

  /// <summary>
  /// True when a listener takes the gesture (with several listeners, the last one answers).
  /// </summary>
  public bool Begin()
  {
    if (begin != null)
    {
      return begin();
    }
    return false;
  }

  public void Move()
  {
    if (move != null)
    {
      move();
    }
  }

  public void Cancel()
  {
    if (cancel != null)
    {
      cancel();
    }
  }

  public void End()
  {
    if (end != null)
    {
      end();
    }
  }
}
