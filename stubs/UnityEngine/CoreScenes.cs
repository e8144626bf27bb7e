// Stand-in for UnityEngine.SceneManagement: scenes that the host registers as code that builds their objects;
// loading one (single or additive, sync or async) runs that code into a new scene, unloading destroys its objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, whereas Unity reports intermediate progress
        /// while a load runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneManager.SceneData Data;

        public string name => Data?.Name;
        public string path => Data?.Path;
        public int buildIndex => Data?.BuildIndex ?? -1;
        public bool isLoaded => Data != null && Data.Loaded;
        public int handle => Data?.Handle ?? 0;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            SceneManager.SceneData data = Data;
            return GameObject.SceneObjects.Where(g => g.transform.parent == null && g.SceneInternal.Data == data).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public bool Equals(Scene other) => Data == other.Data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => Data?.Handle ?? 0;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public string Name, Path;
            public int BuildIndex, Handle;
            public bool Loaded;
        }

        private static readonly Dictionary<string, (string path, Action build)> Registered = new Dictionary<string, (string, Action)>();
        private static readonly List<SceneData> Loaded = new List<SceneData>();
        private static SceneData _active = NewData("Untitled", "", -1);
        private static int _handles;

        // The scene that DontDestroyOnLoad moves objects into: never unloaded, not counted in sceneCount.
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { Data = new SceneData { Name = "DontDestroyOnLoad", Path = "", BuildIndex = -1, Handle = -1, Loaded = true } };

        private static SceneData NewData(string name, string path, int index)
        {
            var d = new SceneData { Name = name, Path = path, BuildIndex = index, Handle = ++_handles, Loaded = true };
            Loaded.Add(d);
            return d;
        }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Host side (not Unity's API): a scene is code that builds its objects.
        public static void Register(string name, string path, Action build) => Registered[name] = (path ?? "Assets/Scenes/" + name + ".unity", build);

        public static int sceneCount => Loaded.Count;
        public static Scene GetActiveScene() => new Scene { Data = _active };
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; _active = scene.Data; return true; }
        public static Scene GetSceneAt(int index) => new Scene { Data = Loaded[index] };
        public static Scene GetSceneByName(string name) => new Scene { Data = Loaded.FirstOrDefault(d => d.Name == name) };
        public static Scene GetSceneByPath(string path) => new Scene { Data = Loaded.FirstOrDefault(d => d.Path == path || d.Name == path) };

        private static string Key(string nameOrPath) =>
            Registered.ContainsKey(nameOrPath) ? nameOrPath : Registered.FirstOrDefault(p => p.Value.path == nameOrPath).Key;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// The whole load finishes inside this call, and the old scene's root objects are destroyed
        /// at once; Unity completes a LoadScene call on the next frame instead.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            string key = Key(sceneName);
            if (key == null) { Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings"); return; }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.SceneObjects.ToArray())
                    if (go.transform.parent == null && !go.DontDestroy) Object.DestroyNow(go);
                Loaded.Clear();
            }
            int index = Registered.Keys.ToList().IndexOf(key);
            SceneData data = NewData(key, Registered[key].path, index);
            SceneData previous = _active;
            _active = data;
            Registered[key].build();
            if (mode == LoadSceneMode.Additive) _active = previous;
            sceneLoaded?.Invoke(new Scene { Data = data }, mode);
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(Registered.Keys.ElementAt(sceneBuildIndex));

        /// <summary>
        /// This stub loads synchronously and returns an operation that is already complete. As a
        /// result, allowSceneActivation is ignored, and handlers added to completed after the call
        /// returns never run. Unity loads over later frames, holds at 0.9 while
        /// allowSceneActivation is false, and calls a completed handler added after completion
        /// straight away.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            LoadScene(sceneName, mode);
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            if (scene.Data != null)
            {
                foreach (GameObject go in scene.GetRootGameObjects()) Object.DestroyNow(go);
                scene.Data.Loaded = false;
                Loaded.Remove(scene.Data);
                if (_active == scene.Data) _active = Loaded.FirstOrDefault() ?? NewData("Untitled", "", -1);
            }
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            go.SceneInternal = scene;
        }
    }
}
