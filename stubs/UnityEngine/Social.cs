// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) with Google Play
// Games behind it: sign-in answers "not signed in"; reported progress and scores are printed.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>
        /// Prints the progress; the callback answers whether it reached the service, which it
        /// does not while nobody is signed in.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: progress " + progress + " on achievement " + achievementID);
            if (callback != null) callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " on leaderboard " + board);
            if (callback != null) callback(user.authenticated);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard UI");
        }

        private class LocalUser : ILocalUser
        {
            // Sign-in never succeeds here.
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null) callback(false);
            }

            public bool authenticated
            {
                get { return false; }
            }

            // The name a user has before signing in; the game treats it as no name.
            public string userName
            {
                get { return "Uninitialized"; }
            }
        }
    }
}
