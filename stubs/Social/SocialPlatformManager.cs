// Stand-in for the platform's leaderboard service manager component. No service here: each report
// and request is logged.
using UnityEngine;

public class SocialPlatformManager : MonoBehaviour
{
    public static SocialPlatformManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ScoreReport()
    {
        Debug.Log("[Leaderboard] score reported");
    }

    public void ScoreTimeReport()
    {
        Debug.Log("[Leaderboard] clear time reported");
    }

    public void ScoreWaveReport()
    {
        Debug.Log("[Leaderboard] wave reported");
    }

    public void ShowLeaderBoard()
    {
        Debug.Log("[Leaderboard] shown");
    }
}
