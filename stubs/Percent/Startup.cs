// Stand-in for the game maker's own SDK: the start-up component that sends the game's events to
// the maker's server. No network here: each event is logged.
using UnityEngine;

public class Startup : MonoBehaviour
{
    public static Startup Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void SendEvent(string eventName, string value)
    {
        Debug.Log("[Startup] event " + eventName + " " + value);
    }

    public void TrackRichEvent(string eventName, string price, string category)
    {
        Debug.Log("[Startup] rich event " + eventName + " " + price + " " + category);
    }
}
