// Stand-in for UnityEngine.SceneManagement (Unity engine). There are no scene files: a load clears
// the scene (objects marked DontDestroyOnLoad stay) and calls the host's sceneBuilder, which creates
// the root objects of the named scene. An asynchronous load finishes on the next frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _active;

        /// <summary>Set by the host: builds the root objects of a scene by name.</summary>
        public static Action<string> sceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            PlayerLoop.nextFrame(() =>
            {
                load(sceneName, mode);
                op.setDone();
            });
            return op;
        }

        private static void load(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("LoadScene: " + sceneName);
            if (mode == LoadSceneMode.Single)
                GameObject.clearScene(true);
            sceneBuilder?.Invoke(sceneName);
            var scene = new Scene { name = sceneName, isLoaded = true };
            if (mode == LoadSceneMode.Single)
                _active = scene;
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
