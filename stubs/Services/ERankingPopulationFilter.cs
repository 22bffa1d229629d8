// Stand-in for the leaderboard service's population filter: every player, or the player's friends.
public enum ERankingPopulationFilter
{
  AllUsers,
  Friends
}
