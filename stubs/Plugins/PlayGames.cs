// Stand-in for the sign-in and boards SDK (GooglePlayGames.PlayGamesPlatform): Activate makes it the
// active social platform; sign-in succeeds as the user named by GAME_USER (default Player) unless a
// test refuses it; reported scores keep the best per board, and the board UI is printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; } = "";

        public void Authenticate(Action<bool> callback)
        {
            bool ok = !PlayGamesPlatform.RefuseSignIn;
            authenticated = ok;
            userName = ok ? Environment.GetEnvironmentVariable("GAME_USER") ?? "Player" : "";
            Debug.Log(ok ? $"[PlayGames] signed in as {userName}" : "[PlayGames] sign-in refused");
            callback?.Invoke(ok);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }
        /// <summary>Set only by a test, to make sign-in answer no.</summary>
        public static bool RefuseSignIn;

        readonly PlayGamesLocalUser _User = new PlayGamesLocalUser();
        readonly Dictionary<string, long> _Best = new Dictionary<string, long>();

        public ILocalUser localUser => _User;

        public static PlayGamesPlatform Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            Debug.Log("[PlayGames] activated");
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_Best.TryGetValue(board, out long best) || score > best) _Best[board] = score;
            Debug.Log($"[PlayGames] report {score} to {board} (best {_Best[board]})");
            callback?.Invoke(true);
        }

        public long GetBest(string board) => _Best.TryGetValue(board, out long best) ? best : 0;

        public void ShowLeaderboardUI(string board) =>
            Debug.Log($"[PlayGames] leaderboard {board}: {_User.userName} {GetBest(board)}");
    }
}
