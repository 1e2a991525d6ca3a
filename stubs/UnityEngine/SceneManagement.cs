// Stand-in for Unity's UnityEngine.SceneManagement (no Unity here): the one scene, and the sceneUnloaded event.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        // Nothing unloads the one scene here; the event is kept for the code that listens to it.
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return new Scene { name = "Main", buildIndex = 0 }; }

        internal static void RaiseSceneUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
    }
}
