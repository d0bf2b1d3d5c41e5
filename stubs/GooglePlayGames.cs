// Stand-in for the Google Play Games plug-in, a sign-in service that can't be reached here.
// Sign-in succeeds only when the start says that an account is signed in on this device. Reported
// scores and achievement steps are kept for the run, and the Show calls print them.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool accountOnDevice;
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; internal set; }
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        // One platform serves the whole run, so what was reported stays.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance ??= new PlayGamesPlatform();

        public static void Activate() => Social.Active = Instance;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = accountOnDevice;
            callback(authenticated);
        }

        /// <summary>
        /// A leaderboard keeps the best score reported to it.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            callback(true);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            achievements[achievementID] = achievements.GetValueOrDefault(achievementID) + steps;
            callback(true);
        }

        public void ShowLeaderboardUI(string board) => Console.WriteLine($"Leaderboard {board}: best {scores.GetValueOrDefault(board)}");

        public void ShowAchievementsUI() => Console.WriteLine("Achievements: " + string.Join(", ", achievements.Select(a => $"{a.Key} {a.Value} steps")));
    }
}
