// Stand-in for the Unity engine: PlayerPrefs kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        /// <summary>The stored string, or "" when the key is not set.</summary>
        public static string GetString(string key)
        {
            lock (strings)
            {
                string value;
                return strings.TryGetValue(key, out value) ? value : "";
            }
        }

        public static void SetString(string key, string value)
        {
            lock (strings)
                strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            lock (strings)
                strings.Remove(key);
        }
    }
}
