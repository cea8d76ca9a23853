// Part of the plain stand-in for the Unity engine: scene management (one active scene, by name).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }

        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        static string _active = "SampleScene";

        public static Scene GetActiveScene() { return new Scene(_active); }

        public static void LoadScene(string in_name) {
            _active = in_name;
            EngineLoop.UnloadScene();
        }
    }
}
