namespace Valbezo.Utils.Events
{
  /// <summary>
  /// Raised by an EventAnalizerCaveman with every event it receives.
  /// </summary>
  public delegate void EventAnalyzerHandlerCaveman(IEventAnalyzerCaveman sender, EventData data);
}
