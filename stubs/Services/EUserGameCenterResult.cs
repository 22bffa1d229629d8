// Stand-in for the leaderboard service's request result.
public enum EUserGameCenterResult
{
  Success,
  Failure
}
