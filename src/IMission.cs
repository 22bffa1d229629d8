/// <summary>
/// A side mission of the mission being played, as MissionManager keeps it.
/// </summary>
public interface IMission
{
  string Name { get; }
  bool Succeeded { get; set; }
  void Init();
}
