// Stand-in for UnityEngine.SceneManagement.SceneManager: loads and unloads the scenes the host registers as builders.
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

        public static Scene GetSceneByName(string name) => loaded.Find(scene => scene.name == name);

        internal static bool IsLoaded(Scene scene) => loaded.Contains(scene);

        /// <summary>
        /// Unity finishes LoadScene in the next frame, but here the scene is built and sceneLoaded
        /// is raised before the call returns.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Queue(new AsyncOperation(() => Load(sceneBuildIndex, mode)));

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = builders.FindIndex(builder => builder.name == sceneName);
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been registered");
                return null;
            }
            return LoadSceneAsync(index, mode);
        }

        /// <summary>
        /// Unity refuses to unload the last loaded scene, but here that scene is removed too and
        /// the active scene becomes default.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            int index = loaded.FindIndex(scene => scene.name == sceneName);
            if (index < 0)
            {
                return null;
            }
            Scene unloading = loaded[index];
            loaded.RemoveAt(index);
            if (unloading == active)
            {
                active = loaded.Count > 0 ? loaded[0] : default;
            }
            return Engine.Queue(new AsyncOperation(() => Engine.Unload(unloading)));
        }

        static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                loaded.ForEach(Engine.Unload);
                loaded.Clear();
                Time.LevelLoaded();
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
