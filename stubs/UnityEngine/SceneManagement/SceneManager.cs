// Stand-in for UnityEngine.SceneManagement.SceneManager: loads the scenes the host registers as builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        static readonly List<Scene> loaded = new List<Scene>();
        static Scene active;
        static int nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action build)
        {
            builders.Add((name, build));
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Queue(new AsyncOperation(() => Load(sceneBuildIndex, mode)));

        static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                loaded.ForEach(Engine.Unload);
                loaded.Clear();
            }
            var newScene = new Scene(nextHandle++, builders[buildIndex].name, buildIndex);
            loaded.Add(newScene);
            if (mode == LoadSceneMode.Single)
            {
                active = newScene;
            }
            Engine.Build(newScene, builders[buildIndex].build);
            sceneLoaded?.Invoke(newScene, mode);
        }
    }
}
