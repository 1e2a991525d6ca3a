// Stand-in for Unity's UnityEngine.SceneManagement (no Unity here): the one scene, and the sceneUnloaded event.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Nothing unloads the one scene here; the event is kept for the code that listens to it.
        public static event UnityAction<Scene> sceneUnloaded;
    }
}
