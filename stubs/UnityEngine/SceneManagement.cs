// Stand-in for the Unity engine: the active scene and the scenes in the build settings.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string m_Name;
        private readonly int m_BuildIndex;

        internal Scene(string name, int buildIndex) { m_Name = name; m_BuildIndex = buildIndex; }

        public string name { get { return m_Name ?? ""; } }

        /// <summary>-1 for a scene that is not in the build settings.</summary>
        public int buildIndex { get { return m_BuildIndex; } }
    }

    public static class SceneManager
    {
        /// <summary>The scene names in the build settings, in build order; the host fills it.</summary>
        public static readonly List<string> scenesInBuildSettings = new List<string>();

        private static Scene? active;

        public static int sceneCountInBuildSettings { get { return scenesInBuildSettings.Count; } }

        /// <summary>The last scene loaded; before any load, the first scene of the build settings.</summary>
        public static Scene GetActiveScene()
        {
            if (active.HasValue)
                return active.Value;
            return scenesInBuildSettings.Count > 0 ? new Scene(scenesInBuildSettings[0], 0) : new Scene("", -1);
        }

        /// <summary>Makes the scene active and restarts Time.timeSinceLevelLoad; objects already made stay.</summary>
        public static void LoadScene(string sceneName)
        {
            int index = scenesInBuildSettings.IndexOf(sceneName);
            if (index < 0)
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else
                Load(new Scene(sceneName, index));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenesInBuildSettings.Count)
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            else
                Load(new Scene(scenesInBuildSettings[sceneBuildIndex], sceneBuildIndex));
        }

        private static void Load(Scene scene)
        {
            active = scene;
            Time.timeSinceLevelLoad = 0f;
        }
    }
}
