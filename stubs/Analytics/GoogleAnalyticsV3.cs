// Stand-in for the analytics plugin's GoogleAnalyticsV3 component. No network here: each event is
// logged.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    private void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("[Analytics] " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
