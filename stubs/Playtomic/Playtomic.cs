// Stand-in for the Playtomic client library and its server: leaderboards, achievements and player levels kept
// in memory for the run; every answer is computed from what was saved. Callbacks are called synchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Playtomic
{
    private static readonly List<PlayerScore> Scores = new List<PlayerScore>();
    private static readonly List<PlayerAchievement> KnownAchievements = new List<PlayerAchievement>();
    private static readonly List<PlayerAchievement> Unlocks = new List<PlayerAchievement>();
    private static readonly List<PlayerLevel> Levels = new List<PlayerLevel>();
    private static int _lastLevelId;

    public static string PublicKey { get; private set; }
    public static string ApiUrl { get; private set; }

    /// <summary>The server's clock (UTC); tests may move it to date scores in the past.</summary>
    public static Func<DateTime> Now = () => DateTime.UtcNow;

    public static void Initialize(string publicKey, string apiUrl, GameObject gameObject)
    {
        PublicKey = publicKey;
        ApiUrl = apiUrl;
    }

    public static void Reset()
    {
        Scores.Clear();
        KnownAchievements.Clear();
        Unlocks.Clear();
        Levels.Clear();
        _lastLevelId = 0;
        PublicKey = null;
        ApiUrl = null;
        Now = () => DateTime.UtcNow;
    }

    public static class Leaderboards
    {
        public static void Save(PlayerScore score, Action<PResponse> callback)
        {
            PlayerScore saved = score.Copy();
            saved.updatedat = Now();
            Scores.Add(saved);
            callback(PResponse.Ok());
        }

        /// <summary>
        /// The table's scores in the mode's time window, best first (highest or lowest), one per player unless
        /// duplicates are allowed, ranked; only the player's own entries when playerid is given; one page of them.
        /// The int is the number of entries before paging.
        /// </summary>
        public static void List(PLeaderboardOptions options, Action<List<PlayerScore>, int, PResponse> callback)
        {
            DateTime since = WindowStart(options.mode);
            IEnumerable<PlayerScore> found = Scores.Where(s => s.table == options.table && s.updatedat >= since);
            if (!options.allowduplicates)
            {
                found = found.GroupBy(s => s.playerid).Select(g => Sorted(g, options.highest).First());
            }

            List<PlayerScore> ranked = Sorted(found, options.highest).Select((s, i) =>
            {
                PlayerScore entry = s.Copy();
                entry.rdate = RelativeDate(s.updatedat);
                entry.rank = i + 1;
                return entry;
            }).ToList();

            if (!string.IsNullOrEmpty(options.playerid))
            {
                ranked = ranked.Where(s => s.playerid == options.playerid).ToList();
            }

            int page = Math.Max(options.page, 1);
            int perpage = Math.Max(options.perpage, 1);
            callback(ranked.Skip((page - 1) * perpage).Take(perpage).ToList(), ranked.Count, PResponse.Ok());
        }

        private static IEnumerable<PlayerScore> Sorted(IEnumerable<PlayerScore> scores, bool highest)
        {
            return (highest ? scores.OrderByDescending(s => s.points) : scores.OrderBy(s => s.points))
                .ThenBy(s => s.updatedat);
        }

        private static DateTime WindowStart(string mode)
        {
            switch (mode)
            {
                case "today":
                    return Now().Date;
                case "last7days":
                    return Now().AddDays(-7);
                case "last30days":
                    return Now().AddDays(-30);
                default:
                    return DateTime.MinValue;
            }
        }

        private static string RelativeDate(DateTime date)
        {
            TimeSpan age = Now() - date;
            if (age.TotalMinutes < 1)
            {
                return "just now";
            }
            if (age.TotalHours < 1)
            {
                return Count((int)age.TotalMinutes, "minute") + " ago";
            }
            if (age.TotalDays < 1)
            {
                return Count((int)age.TotalHours, "hour") + " ago";
            }
            return Count((int)age.TotalDays, "day") + " ago";
        }

        private static string Count(int n, string unit)
        {
            return n + " " + unit + (n == 1 ? string.Empty : "s");
        }
    }

    /// <summary>
    /// The real service lists a catalogue set up on its website; here an achievement becomes known when it is
    /// first saved (with the key, description and difficulty of that save).
    /// </summary>
    public static class Achievements
    {
        public const int WrongKey = 501;
        public const int AlreadyUnlocked = 502;

        public static void Save(PlayerAchievement achievement, Action<PResponse> callback)
        {
            PlayerAchievement known = KnownAchievements.FirstOrDefault(a => a.achievement == achievement.achievement);
            if (known == null)
            {
                known = new PlayerAchievement
                {
                    achievement = achievement.achievement,
                    achievementkey = achievement.achievementkey,
                    description = achievement.description ?? string.Empty,
                    DifficultyValue = achievement.DifficultyValue
                };
                KnownAchievements.Add(known);
            }
            else if (known.achievementkey != achievement.achievementkey)
            {
                callback(PResponse.Error(WrongKey, "Invalid achievement key"));
                return;
            }

            if (!achievement.allowduplicates
                && Unlocks.Any(u => u.achievement == achievement.achievement && u.playerid == achievement.playerid))
            {
                callback(PResponse.Error(AlreadyUnlocked, "Player already has this achievement"));
                return;
            }

            Unlocks.Add(new PlayerAchievement
            {
                achievement = achievement.achievement,
                achievementkey = achievement.achievementkey,
                playerid = achievement.playerid,
                playername = achievement.playername
            });
            callback(PResponse.Ok());
        }

        /// <summary>Every known achievement; with a playerid, HasUserUnlocked tells whether that player unlocked it.</summary>
        public static void List(PAchievementOptions options, Action<List<PlayerAchievement>, PResponse> callback)
        {
            bool forPlayer = !string.IsNullOrEmpty(options.playerid);
            List<PlayerAchievement> list = KnownAchievements.Select(a => new PlayerAchievement
            {
                achievement = a.achievement,
                description = a.description,
                DifficultyValue = a.DifficultyValue,
                playerid = options.playerid,
                HasUserUnlocked = forPlayer
                    && Unlocks.Any(u => u.achievement == a.achievement && u.playerid == options.playerid)
            }).ToList();
            callback(list, PResponse.Ok());
        }
    }

    public static class PlayerLevels
    {
        public const int LevelNotFound = 601;

        public static void Save(PlayerLevel level, Action<PlayerLevel, PResponse> callback)
        {
            var saved = new PlayerLevel
            {
                levelid = (++_lastLevelId).ToString(),
                name = level.name,
                data = level.data,
                playerid = level.playerid,
                playername = level.playername,
                date = Now()
            };
            Levels.Add(saved);
            callback(saved.Copy(), PResponse.Ok());
        }

        public static void Load(string levelid, Action<PlayerLevel, PResponse> callback)
        {
            PlayerLevel level = Levels.FirstOrDefault(l => l.levelid == levelid);
            if (level == null)
            {
                callback(null, PResponse.Error(LevelNotFound, "Level not found"));
                return;
            }
            callback(level.Copy(), PResponse.Ok());
        }

        public static void Rate(string levelid, int rating, Action<PResponse> callback)
        {
            PlayerLevel level = Levels.FirstOrDefault(l => l.levelid == levelid);
            if (level == null)
            {
                callback(PResponse.Error(LevelNotFound, "Level not found"));
                return;
            }
            level.votes++;
            level.score += rating;
            callback(PResponse.Ok());
        }

        /// <summary>Every saved level, newest first; the int is their number.</summary>
        public static void List(PPlayerLevelOptions options, Action<List<PlayerLevel>, int, PResponse> callback)
        {
            List<PlayerLevel> list = Levels.AsEnumerable().Reverse().Select(l => l.Copy()).ToList();
            callback(list, list.Count, PResponse.Ok());
        }
    }
}
