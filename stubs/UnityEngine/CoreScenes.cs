// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement), not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        public SceneData(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public GameObject[] GetRootGameObjects() => EngineLoop.Roots(_data);
    }

    /// <summary>
    /// Scenes are built by code the host registers. A load asked for during a frame or a load
    /// happens at the start of the next frame, as in Unity; asked for between frames, at once.
    /// While build() runs, new objects belong to that scene and their Awake/OnEnable wait until it returns.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<(string Name, LoadSceneMode Mode, AsyncOperation Operation)> _pending =
            new List<(string, LoadSceneMode, AsyncOperation)>();
        private static readonly List<AsyncOperation> _unloads = new List<AsyncOperation>();
        private static SceneData _active;
        private static SceneData _building;
        private static bool _loading;

        static SceneManager()
        {
            Reset();
        }

        internal static SceneData DontDestroy { get; } = new SceneData("DontDestroyOnLoad");

        internal static bool Building => _building != null;

        /// <summary>The scene new root objects go to.</summary>
        internal static SceneData Target => _building ?? _active;

        public static void RegisterScene(string name, Action build) => _builders[name] = build;

        public static void LoadScene(string sceneName)
        {
            if (EngineLoop.InFrame || _loading)
            {
                _pending.Add((sceneName, LoadSceneMode.Single, new AsyncOperation()));
            }
            else
            {
                Load(sceneName, LoadSceneMode.Single);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            _pending.Add((sceneName, mode, operation));
            return operation;
        }

        /// <summary>The scene's objects go at the end of the frame; the operation is done the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = _loaded.FirstOrDefault(s => s.Name == sceneName);
            if (scene == null)
            {
                return null;
            }
            _loaded.Remove(scene);
            foreach (GameObject root in EngineLoop.Roots(scene))
            {
                Object.Destroy(root);
            }
            AsyncOperation operation = new AsyncOperation();
            _unloads.Add(operation);
            return operation;
        }

        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.Name == name));

        internal static void RunPending()
        {
            foreach (AsyncOperation unload in _unloads)
            {
                unload.isDone = true;
            }
            _unloads.Clear();
            var pending = _pending.ToArray();
            _pending.Clear();
            foreach (var (name, mode, operation) in pending)
            {
                Load(name, mode);
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            _pending.Clear();
            _unloads.Clear();
            _loaded.Clear();
            _active = new SceneData("");
            _loaded.Add(_active);
            _building = null;
            _loading = false;
        }

        /// <summary>Single: every object outside DontDestroyOnLoad and the prefabs goes first.</summary>
        private static void Load(string name, LoadSceneMode mode)
        {
            if (!_builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            EngineLoop.Initialize();
            _loading = true;
            SceneData scene = new SceneData(name);
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineLoop.AllLiveObjects().Where(go => go.transform.parent is null && go.Scene != DontDestroy))
                {
                    EngineLoop.DestroyNow(root);
                }
                _loaded.Clear();
                _active = scene;
            }
            _loaded.Add(scene);
            _building = scene;
            try
            {
                build();
            }
            finally
            {
                _building = null;
                EngineLoop.FinishDeferred();
                _loading = false;
            }
        }
    }
}
