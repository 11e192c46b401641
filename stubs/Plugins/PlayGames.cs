// Stand-in for the games service plug-in (GooglePlayGames, GooglePlayGames.BasicApi): a local player
// signs in at once, and the best score of each leaderboard is kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly SortedDictionary<string, long> bestScores =
            new SortedDictionary<string, long>(StringComparer.Ordinal);

        private PlayGamesPlatform()
        {
            localUser = new PlayGamesLocalUser();
            UnityEngine.Engine.Resetting += () => instance = null;
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
                instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public PlayGamesLocalUser localUser { get; private set; }

        // Signs the local player in (printing "games: signed in" the first time) and answers true.
        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (!localUser.authenticated)
            {
                localUser.authenticated = true;
                Console.WriteLine("games: signed in");
            }
            if (callback != null)
                callback(true);
        }

        // Keeps the best score of the board and prints "games: score N reported to BOARD";
        // answers false, printing nothing, when nobody is signed in.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!localUser.authenticated)
            {
                if (callback != null)
                    callback(false);
                return;
            }
            string key = board ?? string.Empty;
            long best;
            if (!bestScores.TryGetValue(key, out best) || score > best)
                bestScores[key] = score;
            Console.WriteLine("games: score " + score + " reported to " + key);
            if (callback != null)
                callback(true);
        }

        // Prints "leaderboard: BOARD N" for each board (by id), or "leaderboard: no scores".
        public void ShowLeaderboardUI()
        {
            if (bestScores.Count == 0)
            {
                Console.WriteLine("leaderboard: no scores");
                return;
            }
            foreach (KeyValuePair<string, long> entry in bestScores)
                Console.WriteLine("leaderboard: " + entry.Key + " " + entry.Value);
        }
    }
}
