// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms, like Unity's own local platform in the
// editor: the local user ("0", "Local User") signs in at once; scores (the best per user and board) and achievement
// progress are kept in memory; LoadScores answers the board sorted high to low with 1-based ranks; the Show...UI
// calls print. Callbacks are called at once. Local.AddScore lets a test put another player on a board.
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's IUserProfile also carries userName, isFriend, state and image, but this stub
    /// declares only id.
    /// </summary>
    public interface IUserProfile
    {
        string id { get; }
    }

    /// <summary>
    /// Unity's ILocalUser also adds friends, underage and LoadFriends, but this stub has only
    /// authenticated and Authenticate.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(System.Action<bool> callback);
    }

    /// <summary>
    /// Unity's IScore also has leaderboardID, date and a ReportScore method, but this stub keeps
    /// just these four read-only members.
    /// </summary>
    public interface IScore
    {
        long value { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    class LocalUser : ILocalUser
    {
        public bool signedIn;

        public string userName { get { return "Local User"; } }
        public string id { get { return "0"; } }
        public bool authenticated { get { return signedIn; } }

        public void Authenticate(System.Action<bool> callback)
        {
            signedIn = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    class Score : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string formattedValue { get { return value.ToString(); } }
        public string userID { get; set; }
        public int rank { get; set; }
    }

    public class Local
    {
        readonly LocalUser user = new LocalUser();
        // board -> user -> best score
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        // achievement -> progress (0 to 100)
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public ILocalUser localUser { get { return user; } }

        // Puts a score on a board for any user (keeps that user's best); for tests.
        public void AddScore(string userID, long value, string board)
        {
            Dictionary<string, long> scores;
            if (!boards.TryGetValue(board, out scores))
            {
                scores = new Dictionary<string, long>();
                boards[board] = scores;
            }
            long best;
            if (!scores.TryGetValue(userID, out best) || value > best)
            {
                scores[userID] = value;
            }
        }

        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (!SignedIn())
            {
                if (callback != null) callback(false);
                return;
            }
            AddScore(user.id, score, board);
            if (callback != null) callback(true);
        }

        public void LoadScores(string leaderboardID, System.Action<IScore[]> callback)
        {
            if (!SignedIn())
            {
                if (callback != null) callback(new IScore[0]);
                return;
            }
            if (callback != null) callback(Board(leaderboardID));
        }

        public void ReportProgress(string achievementID, double progress, System.Action<bool> callback)
        {
            if (!SignedIn())
            {
                if (callback != null) callback(false);
                return;
            }
            double old;
            if (!achievements.TryGetValue(achievementID, out old) || progress > old)
            {
                achievements[achievementID] = progress;
            }
            if (callback != null) callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards:" + (boards.Count == 0 ? " none" : ""));
            foreach (string board in boards.Keys)
            {
                Debug.Log("  " + board + ":");
                foreach (IScore score in Board(board))
                {
                    string who = score.userID == user.id ? user.userName : score.userID;
                    Debug.Log("    " + score.rank + ". " + who + " " + score.formattedValue);
                }
            }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements:" + (achievements.Count == 0 ? " none" : ""));
            foreach (var pair in achievements)
            {
                Debug.Log("  " + pair.Key + ": " + pair.Value + "%");
            }
        }

        // For EngineHost.Reset: signed out, no scores, no progress.
        internal void Clear()
        {
            user.signedIn = false;
            boards.Clear();
            achievements.Clear();
        }

        IScore[] Board(string board)
        {
            var list = new List<Score>();
            Dictionary<string, long> scores;
            if (boards.TryGetValue(board, out scores))
            {
                foreach (var pair in scores)
                {
                    list.Add(new Score { leaderboardID = board, userID = pair.Key, value = pair.Value });
                }
            }
            list.Sort((a, b) => a.value != b.value ? b.value.CompareTo(a.value) : string.CompareOrdinal(a.userID, b.userID));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].rank = i + 1;
            }
            return list.ToArray();
        }

        bool SignedIn()
        {
            if (!user.authenticated)
            {
                Debug.LogWarning("Social: the local user must sign in first");
            }
            return user.authenticated;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Social, this stub offers no LoadUsers, LoadAchievements,
    /// LoadAchievementDescriptions, CreateLeaderboard or CreateAchievement.
    /// </summary>
    public static class Social
    {
        /// <summary>
        /// In Unity, Social.Active can be assigned another ISocialPlatform, but this stub's Active
        /// has no setter, so this instance is the only platform.
        /// </summary>
        static readonly Local local = new Local();

        // The local platform (in Unity typed ISocialPlatform; here Local, so a test reaches AddScore directly).
        public static Local Active { get { return local; } }

        public static ILocalUser localUser { get { return local.localUser; } }

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            local.ReportScore(score, board, callback);
        }

        public static void LoadScores(string leaderboardID, System.Action<IScore[]> callback)
        {
            local.LoadScores(leaderboardID, callback);
        }

        public static void ReportProgress(string achievementID, double progress, System.Action<bool> callback)
        {
            local.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowLeaderboardUI()
        {
            local.ShowLeaderboardUI();
        }

        public static void ShowAchievementsUI()
        {
            local.ShowAchievementsUI();
        }
    }
}
