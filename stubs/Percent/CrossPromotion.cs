// Stand-in for the game maker's own SDK (namespace Percent): cross promotion of the maker's other
// games, the privacy window, the remote extra data and the game's id. No network here: each call
// is logged, and no remote extra data arrives.
using System.Globalization;
using Boomlagoon.JSON;
using UnityEngine;

namespace Percent
{
    public static class CrossPromotion
    {
        // The member states of the European Union.
        private static readonly string[] euRegions =
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE",
            "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE"
        };

        /// <summary>The settings sent by the maker's server; null until they have arrived.</summary>
        public static JSONObject ExtraData { get; private set; }

        /// <summary>True unless the device's region is in the European Union.</summary>
        public static bool isNOTEURegion()
        {
            return System.Array.IndexOf(euRegions, RegionInfo.CurrentRegion.TwoLetterISORegionName) < 0;
        }

        public static void showPrivacyWindow(bool onStart)
        {
            Debug.Log("[CrossPromotion] privacy window" + (onStart ? " (on start)" : ""));
        }

        public static void showAds()
        {
            Debug.Log("[CrossPromotion] cross promotion ad");
        }
    }

    public static class Config
    {
        /// <summary>The game's id with the maker's services; none is assigned here.</summary>
        public const int GAME_ID = 0;
    }
}
