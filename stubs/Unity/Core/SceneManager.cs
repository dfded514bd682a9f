/*
 * Stand-in for UnityEngine.SceneManagement: the active scene and scene loads. A load ends
 * every object not kept by DontDestroyOnLoad, makes the named scene active and raises
 * sceneLoaded, where the host builds the scene's objects (scene assets are not written).
 * LoadScene takes effect at the start of the next frame, as in Unity; LoadSceneAsync's
 * progress holds at 0.9 while allowSceneActivation is false (later loads queue behind it) and
 * the load completes on the next frame once it is true. Build indexes are given to scene names in the order they are first
 * loaded.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; private set; }

        public int buildIndex { get; private set; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        private static readonly List<string> buildScenes = new List<string>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
        private static Scene active = new Scene("", -1);

        /* Raised after a load has ended the old scene: the host builds the new one here. */
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(buildScenes[sceneBuildIndex]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        /* At the start of each frame, in order: a load that may go on completes; one held back
           waits at 0.9 and the later ones wait behind it, as in Unity's queue. */
        internal static void Process()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.Value.allowSceneActivation)
                {
                    p.Value.progressValue = 0.9f;
                    return;
                }
                pending.Remove(p);
                Load(p.Key);
                p.Value.progressValue = 1f;
                p.Value.done = true;
            }
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject go in World.objects.ToArray())
                if (go && go.transform.parentValue == null && !go.isAsset && !go.keepOnLoad)
                    World.DestroyNow(go);
            int index = buildScenes.FindIndex(n => string.Equals(n, sceneName, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                buildScenes.Add(sceneName);
                index = buildScenes.Count - 1;
            }
            active = new Scene(buildScenes[index], index);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending.Clear();
            active = new Scene("", -1);
        }
    }
}
