// Stand-in for the leaderboard service's ranking row: one player's place on a leaderboard.
public struct RankingRow
{
  public string username;
  public int rank;
  public string rating;

  public RankingRow(string username, int rank, string rating)
  {
    this.username = username;
    this.rank = rank;
    this.rating = rating;
  }
}
