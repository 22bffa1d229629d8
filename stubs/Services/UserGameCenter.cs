// Stand-in for the leaderboard/achievement service: answers ranking pages from the rows added with
// AddRow (per leaderboard id, ordered by rank).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserGameCenter
{
  private static UserGameCenter _instance;

  private readonly Dictionary<int, List<RankingRow>> _rows = new Dictionary<int, List<RankingRow>>();
  private readonly Dictionary<int, RankingRow> _loadedPage = new Dictionary<int, RankingRow>();

  public static event Action<int> onAchievementUnlocked;

  public static UserGameCenter Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new UserGameCenter();
      }
      return _instance;
    }
  }

  /// <summary>Adds a row to a leaderboard; rows are kept ordered by rank.</summary>
  public void AddRow(int leaderboard, RankingRow row)
  {
    List<RankingRow> rows;
    if (!_rows.TryGetValue(leaderboard, out rows))
    {
      rows = new List<RankingRow>();
      _rows.Add(leaderboard, rows);
    }
    int index = rows.Count;
    while (index > 0 && rows[index - 1].rank > row.rank)
    {
      index--;
    }
    rows.Insert(index, row);
  }

  /// <summary>
  /// Reads page number <paramref name="page"/> (1-based) of <paramref name="pageSize"/> rows: global
  /// positions (page - 1) * pageSize + 1 to page * pageSize. Success keeps that page for GetRankingAt;
  /// a page past the last row fails and keeps nothing. The callback is called before this returns.
  /// </summary>
  public void ReadRankingPage(int leaderboard, ERankingPopulationFilter filter, int pageSize, int page, Action<EUserGameCenterResult> callback)
  {
    _loadedPage.Clear();
    List<RankingRow> rows;
    if (_rows.TryGetValue(leaderboard, out rows) && page >= 1)
    {
      int first = (page - 1) * pageSize + 1;
      for (int position = first; position < first + pageSize && position <= rows.Count; position++)
      {
        _loadedPage.Add(position, rows[position - 1]);
      }
    }
    EUserGameCenterResult result = _loadedPage.Count > 0 ? EUserGameCenterResult.Success : EUserGameCenterResult.Failure;
    Debug.Log("[UserGameCenter] Leaderboard " + leaderboard + " page " + page + " (" + pageSize + " rows, " + filter + "): " + result);
    if (callback != null)
    {
      callback(result);
    }
  }

  /// <summary>The row at this global position (1-based) of the last page read, or null when it is not on it.</summary>
  public RankingRow? GetRankingAt(int position)
  {
    RankingRow row;
    if (_loadedPage.TryGetValue(position, out row))
    {
      return row;
    }
    return null;
  }
}
