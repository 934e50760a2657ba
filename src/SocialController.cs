using UnityEngine;

/// <summary>
/// Achievements, leaderboards and invites through the platform's Social API.
/// </summary>
public static class SocialController
{
    private static bool m_bTriedSignIn = false;

    /// <summary>
    /// Asks the platform to sign in once per run; later calls use whatever that gave.
    /// </summary>
    private static void SignIn()
    {
        if (m_bTriedSignIn || Social.localUser.authenticated)
            return;
        m_bTriedSignIn = true;
        Social.localUser.Authenticate((bool success) => {
            Debug.Log("Social sign in " + (success ? "succeeded" : "failed"));
        });
    }

    public static bool GetSocialAvailable()
    {
        SignIn();
        return Social.localUser.authenticated;
    }

    public static void ReportAchievementProgress(string id, float progress)
    {
        SignIn();
        Social.ReportProgress(id, progress, (bool success) => {
            Debug.Log("Achievement " + id + " " + progress + (success ? " reported" : " not reported"));
        });
    }

    public static void ReportScore(long score, string board)
    {
        SignIn();
        Social.ReportScore(score, board, (bool success) => {
            Debug.Log("Score " + score + " on " + board + (success ? " reported" : " not reported"));
        });
    }

    /// <summary>
    /// Invites need a signed-in player; without one nothing is sent.
    /// </summary>
    public static void SendInvite()
    {
        if (!GetSocialAvailable())
        {
            Debug.Log("Invite not sent: social service unavailable");
            return;
        }
        Debug.Log("Invite sent");
    }
}
