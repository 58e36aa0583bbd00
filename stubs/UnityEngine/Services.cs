// Stand-ins for the Unity engine's Android bridge and Social API. AndroidJavaClass only logs the calls made
// through it; Social's default platform never signs in.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            // Only logs the call in this stub, while Unity's AndroidJavaClass invokes the Java
            // static method; Dispose likewise releases nothing here.
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
        public void Dispose() { }
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active = new SocialPlatforms.Local();
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    /// <summary>The engine's default platform: no account, every call answers false.</summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool> callback) { Debug.Log("Social: not signed in"); if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social.ReportScore " + board + " " + score + ": not signed in"); if (callback != null) callback(false); }
        public void ReportProgress(string id, double progress, Action<bool> callback) { Debug.Log("Social.ReportProgress " + id + ": not signed in"); if (callback != null) callback(false); }
        public void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI: not signed in"); }
        public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: not signed in"); }
    }
}
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class Namespace { } }
