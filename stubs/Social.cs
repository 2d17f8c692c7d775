// Stand-in for the sign-in services (the engine's Social API, Game Center and Play Games), not
// the services: sign-in always answers success, reported achievements are kept and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active = new GameCenterPlatform();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : ISocialPlatform, ILocalUser
    {
        // Every id reported, in order.
        public static List<string> reported = new List<string>();

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("sign-in: success");
            callback(true);
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            user.Authenticate(callback);
        }

        /// <summary>
        /// The progress value is ignored: any call counts the id as reported, whatever the amount.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(achievementID);
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("achievements unlocked: " + string.Join(", ", reported.Distinct()));
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : GameCenterPlatform
    {
        public static bool DebugLogEnabled;

        public static void Activate()
        {
            UnityEngine.Social.Active = new PlayGamesPlatform();
        }

        /// <summary>
        /// silent is ignored and sign-in always runs and prints as an interactive one, while the
        /// Play Games plugin's silent sign-in shows no UI.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            Authenticate(callback);
        }
    }
}
