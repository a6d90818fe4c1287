// Stands in for Unity's engine: the Social API with a leaderboard service stand-in. The local user's
// authentication succeeds; reported scores are kept per board in memory and logged, and
// ShowLeaderboardUI logs the kept scores.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly Dictionary<string, List<long>> _scores = new Dictionary<string, List<long>>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!_scores.ContainsKey(board)) _scores[board] = new List<long>();
            _scores[board].Add(score);
            Debug.Log("Social.ReportScore: " + score + " to " + board);
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            if (_scores.Count == 0) Debug.Log("Leaderboard: no scores");
            foreach (var board in _scores) Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value));
        }

        internal static void Reset() => _scores.Clear();

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: local user authenticated");
                callback?.Invoke(true);
            }
        }
    }
}
