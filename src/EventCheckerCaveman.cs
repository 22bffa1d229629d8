using System;

/// <summary>
/// Base of the missions: Init registers it for its kind of event and makes it Activated; each event
/// it receives goes to Check, and when Check returns true it stops listening and reports its success.
/// </summary>
public abstract class EventCheckerCaveman : IEventAnalyzerCaveman
{
  public event Action<EventCheckerCaveman> CheckHasSucceededEvent;

  public bool Activated { get; private set; }

  public virtual void Init()
  {
    if (!Activated)
    {
      Register();
      Activated = true;
    }
  }

  public void ReceiveEventData(EventData data)
  {
    if (!Activated)
    {
      return;
    }

    if (Check(data))
    {
      Activated = false;
      Unregister();
      if (CheckHasSucceededEvent != null)
      {
        CheckHasSucceededEvent(this);
      }
    }
  }

  protected abstract void Register();
  protected abstract void Unregister();
  protected abstract bool Check(EventData data);
}
