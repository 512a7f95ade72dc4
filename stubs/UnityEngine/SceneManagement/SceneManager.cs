// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity can't run here): a scene is one GameObject named
// like the scene, carrying the MonoBehaviour of that name, which builds the rest.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads the scene: its objects (all but DontDestroyOnLoad ones) are destroyed and the scene's object made.
        /// Called during a frame it happens at the end of that frame, as in Unity; outside frames at once.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (PlayerLoop.inFrame) PlayerLoop.pendingScene = sceneName;
            else Load(sceneName);
        }

        internal static void Load(string sceneName)
        {
            foreach (GameObject root in PlayerLoop.roots.ToArray())
            {
                if (!root.m_DontDestroyOnLoad) PlayerLoop.DestroyNow(root);
            }
            Type type = Prefabs.FindType(sceneName);
            if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no MonoBehaviour of that name.");
                return;
            }
            new GameObject(sceneName).AddComponent(type);
        }
    }
}
