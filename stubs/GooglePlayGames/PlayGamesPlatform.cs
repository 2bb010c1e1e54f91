// Stand-in for the rest of the Play Games plugin: the platform that the game activates and that
// becomes Social.Active. It is not the plugin's code; its client comes from the game's
// PlayGamesClientFactory (src/GooglePlayGames).
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly IPlayGamesClient client;
        readonly PlayGamesLocalUser user;

        PlayGamesPlatform(IPlayGamesClient client)
        {
            this.client = client;
            user = new PlayGamesLocalUser(client);
        }

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient(PlayGamesClientConfiguration.DefaultConfiguration));
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100)
                client.UnlockAchievement(achievementID, callback);
            else if (callback != null)
                callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            client.SubmitScore(board, score, callback);
        }

        public void ShowLeaderboardUI()
        {
            client.ShowLeaderboardUI();
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        readonly IPlayGamesClient client;

        internal PlayGamesLocalUser(IPlayGamesClient client)
        {
            this.client = client;
        }

        public bool authenticated
        {
            get { return client.IsAuthenticated(); }
        }

        public void Authenticate(Action<bool> callback)
        {
            client.Authenticate(callback);
        }
    }
}
