// Stand-in for the social network's SDK (Facebook.Unity): initialization, app activation and app
// events. No network here: each call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Initializes the SDK and calls onInitComplete. The SDK never shows UI of its own here, so
        /// onHideUnity is not called.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("[FB] Init");
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[FB] ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            var text = new System.Text.StringBuilder("[FB] LogAppEvent " + logEvent + " " + valueToSum);
            foreach (KeyValuePair<string, object> pair in parameters)
                text.Append(" " + pair.Key + "=" + pair.Value);
            Debug.Log(text.ToString());
        }
    }

    public static class AppEventParameterName
    {
        public const string Currency = "currency";
    }
}
