// Stand-in for the Playtomic client library's data classes: answers, scores, achievements, levels and the
// options of the list calls (only the members the id.net SDK and its window use).
using System;
using UnityEngine;

public class PResponse
{
    public bool success;
    public int errorcode;
    public string errormessage;
    public string overridemessage;

    internal static PResponse Ok()
    {
        return new PResponse { success = true };
    }

    internal static PResponse Error(int code, string message)
    {
        return new PResponse { success = false, errorcode = code, errormessage = message };
    }
}

public class PlayerScore
{
    public string playerid;
    public string playername;
    public long points;
    public string table;
    public bool highest = true;
    public bool allowduplicates;
    public long rank;
    public DateTime updatedat;
    public string rdate;

    internal PlayerScore Copy()
    {
        return (PlayerScore)MemberwiseClone();
    }
}

public class PLeaderboardOptions
{
    public string table = "highscores";
    public bool highest = true;
    public bool allowduplicates;
    public string playerid;
    public int page = 1;
    public int perpage = 20;
    /// <summary>"today", "last7days", "last30days" or "alltime".</summary>
    public string mode = "alltime";
}

public class PlayerAchievement
{
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Unknown
    }

    public string achievement;
    public string achievementkey;
    public string description = string.Empty;
    public Difficulty DifficultyValue = Difficulty.Unknown;
    public string playerid;
    public string playername;
    public bool allowduplicates;
    public bool HasUserUnlocked;
    public Texture2D IconTexture;

    /// <summary>The real library downloads the icon here; no achievement has an icon image, so it stays null.</summary>
    public void AsyncCache(MonoBehaviour owner)
    {
    }
}

public class PAchievementOptions
{
    public string playerid;
}

public class PlayerLevel
{
    public string levelid;
    public string name;
    public string data;
    public string playerid;
    public string playername;
    public DateTime date;
    public long votes;
    public long score;

    /// <summary>Mean rating out of ten.</summary>
    public double rating
    {
        get { return votes == 0 ? 0 : (double)score / votes; }
    }

    internal PlayerLevel Copy()
    {
        return (PlayerLevel)MemberwiseClone();
    }
}

public class PPlayerLevelOptions
{
}
