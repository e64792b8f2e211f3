// Engine stand-in: Social (Game Center). Nobody is signed in here: authentication and reports answer
// false, and no achievements load.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    namespace GameCenter
    {
        public static class GameCenterPlatform
        {
            /// <summary>
            /// Ignores the value here; Unity's sets whether Game Center shows its completion
            /// banner.
            /// </summary>
            public static void ShowDefaultAchievementCompletionBanner(bool value) { }
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }

        public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) { callback(new SocialPlatforms.IAchievement[0]); }
    }
}
