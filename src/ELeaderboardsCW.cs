/// <summary>
/// The game's leaderboards, numbered as the leaderboard service knows them.
/// </summary>
public enum ELeaderboardsCW
{
  E_LEADERBOARD_SURVIVAL_EASY,
  E_LEADERBOARD_SURVIVAL_MEDIUM,
  E_LEADERBOARD_SURVIVAL_HARD
}
