// Stand-in for Social and UnityEngine.SocialPlatforms (Unity engine): a local sign-in that succeeds at once; reports are printed.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static partial class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture), callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + board + " " + score.ToString(CultureInfo.InvariantCulture), callback);
        }

        public static void ShowAchievementsUI() { Console.WriteLine("achievement show"); }

        /// <summary>
        /// Every report here prints and calls back true at once; in Unity the active social
        /// platform decides success and timing.
        /// </summary>
        static void Report(string line, Action<bool> callback)
        {
            Console.WriteLine(line);
            if (callback != null) callback(true);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("social authenticated");
                if (callback != null) callback(true);
            }
        }
    }
}
