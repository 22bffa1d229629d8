/// <summary>
/// A mission that needs a call every frame in game (its timers).
/// </summary>
public interface IUpdatable
{
  void Update();
}
