// Stand-in for the rest of the Play Games plugin: the client interface, its configuration, the
// editor's DummyClient and the plugin's logger. It is not the plugin's code.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }

    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void UnlockAchievement(string achievementId, Action<bool> callback);
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    /// <summary>The editor's client: there is no Play Games service there, so sign-in is refused.</summary>
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            OurUtils.Logger.d("DummyClient: sign-in is not available in the editor.");
            if (callback != null)
                callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void UnlockAchievement(string achievementId, Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }

        public void ShowLeaderboardUI()
        {
            OurUtils.Logger.d("DummyClient: no leaderboards in the editor.");
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        public static void d(string msg)
        {
            Engine.Print("[games] " + msg);
        }
    }
}
