// Stand-in for the leaderboard service's population filter: the code asks for every player.
public enum ERankingPopulationFilter
{
  AllUsers
}
