using Valbezo.Utils.Events;

/// <summary>
/// Registers itself for its kind of event when created, and raises Handler with every event it
/// receives.
/// </summary>
public abstract class EventAnalizerCaveman : IEventAnalyzerCaveman
{
  public event EventAnalyzerHandlerCaveman Handler;

  public EventAnalizerCaveman()
  {
    Register();
  }

  public void ReceiveEventData(EventData data)
  {
    if (Handler != null)
    {
      Handler(this, data);
    }
  }

  protected abstract void Register();
  protected abstract void Unregister();
}
