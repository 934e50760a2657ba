// Stand-in for Unity's social platform (not a real service): a local user who stays signed out; every report fails.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also has friends, underage and user-profile members, but this stub keeps
    /// only these two.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class SignedOutUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: no platform service, the local user stays signed out");
                if (callback != null) callback(false);
            }
        }

        static readonly SocialPlatforms.ILocalUser s_LocalUser = new SignedOutUser();

        public static SocialPlatforms.ILocalUser localUser { get { return s_LocalUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
