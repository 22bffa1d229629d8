/// <summary>
/// Base of the game's event payloads, handed by EventManagerCaveman to the analyzers of its kind.
/// </summary>
public class EventData
{
}
