// Stand-in for the game maker's own SDK: the device's user id, kept in PlayerPrefs once made.
using System;
using UnityEngine;

namespace Percent
{
    public static class UUIDLoader
    {
        private const string Key = "UUIDLoader.uuid";

        public static bool hasUUID()
        {
            return PlayerPrefs.HasKey(Key);
        }

        /// <summary>The stored id; a new one is made and stored when there is none.</summary>
        public static string tryGetUUID()
        {
            if (!hasUUID())
                PlayerPrefs.SetString(Key, Guid.NewGuid().ToString());
            return PlayerPrefs.GetString(Key, string.Empty);
        }
    }
}
