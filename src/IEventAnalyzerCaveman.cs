/// <summary>
/// Anything EventManagerCaveman can hand an event to.
/// </summary>
public interface IEventAnalyzerCaveman
{
  void ReceiveEventData(EventData data);
}
