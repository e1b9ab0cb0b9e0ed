using System;

/// <summary>
/// One entry of an id.net leaderboard.
/// </summary>
public class Highscore
{
    public string Nickname;
    public string Pid;
    public long Score;
    /// <summary>
    /// Set only by best-score lookups; leaderboard pages leave it at zero.
    /// </summary>
    public long Rank;
    public DateTime UpdatedAtDt;
    public string RDate;
}
