// Stand-in for the Play Games service on a device (the plugin's native client and its Android
// layer): sign-in succeeds as the device's local player, achievements and best scores are kept in
// memory and printed ("[games] ..."). It is not the plugin's code and reaches no server.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.Android
{
    /// <summary>The device's side: the account that is signed in on it.</summary>
    public class AndroidClient
    {
        internal string AccountName
        {
            get { return Environment.UserName; }
        }
    }
}

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        readonly Android.AndroidClient android;
        readonly HashSet<string> achievements = new HashSet<string>();
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        bool authenticated;

        public NativeClient(PlayGamesClientConfiguration configuration, Android.AndroidClient androidClient)
        {
            android = androidClient;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Engine.Print("[games] signed in as " + android.AccountName);
            if (callback != null)
                callback(true);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            bool ok = authenticated && !string.IsNullOrEmpty(achievementId);
            if (ok && achievements.Add(achievementId))
                Engine.Print("[games] achievement " + achievementId + " unlocked");
            if (callback != null)
                callback(ok);
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            long best;
            if (authenticated && (!bestScores.TryGetValue(leaderboardId, out best) || score > best))
                bestScores[leaderboardId] = score;
            if (authenticated)
                Engine.Print("[games] score " + score + " on " + leaderboardId);
            if (callback != null)
                callback(authenticated);
        }

        public void ShowLeaderboardUI()
        {
            Engine.Print("[games] leaderboards:" + (bestScores.Count == 0 ? " none yet" : ""));
            foreach (KeyValuePair<string, long> board in bestScores)
                Engine.Print("[games]   " + board.Key + ": " + board.Value);
        }
    }
}
