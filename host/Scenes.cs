using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Startup", BuildStartup);
            SceneManager.Register("Main Menu", () => { });
        }

        static void BuildStartup()
        {
            new GameObject("Music").AddComponent<MusicManager>();

            var startupScene = new GameObject("Startup Scene").AddComponent<StartupScene>();
            startupScene.gamePreviewDisclaimer = Child(startupScene.transform, "Game Preview Disclaimer");
            startupScene.throbber = Child(startupScene.transform, "Throbber");
        }

        static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.SetActive(false);
            return child.transform;
        }
    }
}
