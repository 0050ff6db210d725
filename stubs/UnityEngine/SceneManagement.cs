// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not files here; LoadScene destroys all but the
// DontDestroyOnLoad objects and raises sceneLoaded, where the host program builds the named scene in code.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static string pending;

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// Outside a frame the scene loads at once; inside one, at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!EngineHost.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (var go in Engine.Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) Engine.DestroyNow(go);
            }
            active = new Scene { name = sceneName };
            int first = Engine.Objects.Count;
            Engine.holding = true;
            try
            {
                sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            }
            finally
            {
                Engine.holding = false;
            }
            foreach (var go in Engine.Objects.GetRange(first, Engine.Objects.Count - first))
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && go.activeInHierarchy && !mb.destroyed) Engine.Activate(mb);
                }
            }
        }
    }
}
