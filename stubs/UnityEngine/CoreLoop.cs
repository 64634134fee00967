// Stand-in for the Unity engine's player loop (UnityEngine), not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host drives the world through this: one Frame call is one Unity frame.
    /// </summary>
    public static class EngineLoop
    {
        private const int IgnoreRaycastLayer = 2;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _deferred = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _destroys = new List<Object>();
        private static GameObject _mouseDownObject;
        private static bool _initialized;

        /// <summary>Raised once a frame after LateUpdate with (scaled delta, unscaled delta).</summary>
        public static event Action<float, float> OnFrame;

        internal static bool InFrame { get; private set; }

        internal static bool InEndOfFrame { get; private set; }

        /// <summary>
        /// Time and input advance, pending scene loads run, then mouse messages, Start, Update,
        /// coroutines, LateUpdate, OnFrame, WaitForEndOfFrame coroutines and due destroys.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Initialize();
            InFrame = true;
            Time.Advance(deltaTime);
            Input.Advance();
            SceneManager.RunPending();
            SendMouseEvents();
            RunStarts();
            // No FixedUpdate or physics step runs in this frame, unlike Unity, which calls
            // FixedUpdate at a fixed rate before Update.
            SendToStarted("Update");
            RunCoroutines(false);
            SendToStarted("LateUpdate");
            OnFrame?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            InEndOfFrame = true;
            RunCoroutines(true);
            InEndOfFrame = false;
            RunDestroys();
            _behaviours.RemoveAll(b => b.Destroyed);
            _objects.RemoveAll(go => go.Destroyed);
            InFrame = false;
        }

        /// <summary>Destroys every object and clears scenes, time, input and the window size, as a fresh start of play.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.transform.parent is null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _deferred.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _mouseDownObject = null;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1920, 1080, true);
            DG.Tweening.DOTween.Reset();
            Application.QuitRequested = false;
            _initialized = false;
            Initialize();
        }

        /// <summary>Keeps a template out of the world; Instantiate gives live clones of it.</summary>
        public static void MarkPrefab(GameObject go)
        {
            go.MarkedPrefab = true;
            RefreshTree(go);
        }

        public static void SetFocus(bool focus)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour.Awoken && !behaviour.Destroyed && behaviour.gameObject.Live)
                {
                    behaviour.Send("OnApplicationFocus", focus);
                }
            }
        }

        /// <summary>Every live GameObject, active or not, in creation order; prefabs excluded.</summary>
        public static IEnumerable<GameObject> AllLiveObjects() => _objects.Where(go => !go.Destroyed && !go.IsPrefab).ToList();

        internal static void Register(GameObject go) => _objects.Add(go);

        /// <summary>Awake/OnEnable at once, or after the scene build() that is running.</summary>
        internal static void Register(MonoBehaviour behaviour)
        {
            behaviour.Registered = true;
            _behaviours.Add(behaviour);
            if (SceneManager.Building)
            {
                behaviour.Deferred = true;
                _deferred.Add(behaviour);
            }
            else
            {
                behaviour.Refresh();
            }
        }

        /// <summary>
        /// After a scene build(): the serialized fields the builder left empty get their defaults,
        /// then Awake/OnEnable run, objects first created first, each object's scripts in order.
        /// </summary>
        internal static void FinishDeferred()
        {
            List<MonoBehaviour> pending = _deferred.OrderBy(b => b.gameObject.InstanceId).ToList();
            _deferred.Clear();
            foreach (MonoBehaviour behaviour in pending)
            {
                behaviour.Deferred = false;
                Cloner.FillDefaults(behaviour, 0);
            }
            foreach (MonoBehaviour behaviour in pending)
            {
                behaviour.Refresh();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component component in go.Components.ToArray())
            {
                (component as MonoBehaviour)?.Refresh();
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    RefreshTree(child.gameObject);
                }
            }
        }

        internal static GameObject[] Roots(SceneData scene) =>
            _objects.Where(go => !go.Destroyed && !go.MarkedPrefab && go.transform.parent is null && go.Scene == scene).ToArray();

        internal static void AddCoroutine(Coroutine coroutine) => _coroutines.Add(coroutine);

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                if (ReferenceEquals(coroutine.Owner, owner))
                {
                    coroutine.Done = true;
                }
            }
        }

        internal static void ResumeWaiting(Coroutine finished)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.WaitsFor(finished) && coroutine.Ready(false))
                {
                    coroutine.Step();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj) => _destroys.Add(obj);

        /// <summary>OnDisable for the whole hierarchy, then OnDestroy, then the objects are gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.Destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviour.Disable();
                        if (behaviour.Awoken)
                        {
                            behaviour.Send("OnDestroy");
                        }
                    }
                    component.gameObject.Detach(component);
                    component.Destroyed = true;
                    break;
                default:
                    obj.Destroyed = true;
                    break;
            }
        }

        internal static void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            string engine = typeof(Object).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.GetReferencedAssemblies().Any(a => a.Name == engine))
                {
                    continue;
                }
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // The attribute's load type is ignored: every such static method runs here
                        // once, at the first Frame or Reset after initialization, in the order
                        // reflection lists them, unlike Unity, which runs each at the stage its
                        // RuntimeInitializeLoadType names.
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        {
                            method.Invoke(null, null);
                        }
                    }
                }
            }
        }

        private static void DestroyTree(GameObject root)
        {
            if (root.Dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Gather(root, tree);
            List<MonoBehaviour> behaviours = tree.SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();
            foreach (GameObject go in tree)
            {
                go.Dying = true;
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.Disable();
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Awoken)
                {
                    behaviour.Send("OnDestroy");
                }
            }
            root.transform.Unlink();
            foreach (GameObject go in tree)
            {
                go.Destroyed = true;
                foreach (Component component in go.Components)
                {
                    component.Destroyed = true;
                }
            }
        }

        private static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.Children)
            {
                Gather(child.gameObject, tree);
            }
        }

        private static void RunStarts()
        {
            for (int i = 0; i < _behaviours.Count; i++)
            {
                MonoBehaviour behaviour = _behaviours[i];
                if (behaviour.IsOn && !behaviour.Started)
                {
                    behaviour.Started = true;
                    if (behaviour.Send("Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void SendToStarted(string message)
        {
            for (int i = 0, count = _behaviours.Count; i < count; i++)
            {
                MonoBehaviour behaviour = _behaviours[i];
                if (behaviour.IsOn && behaviour.Started)
                {
                    behaviour.Send(message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            for (int i = 0, count = _coroutines.Count; i < count; i++)
            {
                if (_coroutines[i].Ready(endOfFrame))
                {
                    _coroutines[i].Step();
                }
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        private static void RunDestroys()
        {
            Object[] pending = _destroys.ToArray();
            _destroys.Clear();
            foreach (Object obj in pending)
            {
                DestroyNow(obj);
            }
        }

        /// <summary>
        /// OnMouseDown/Drag/Up/UpAsButton/Over, sent as Unity does to the object whose Collider2D is
        /// under the mouse: OnMouseUp to the object pressed, UpAsButton when released over it.
        /// </summary>
        private static void SendMouseEvents()
        {
            GameObject hit = MouseTarget();
            if (Input.GetMouseButtonDown(0))
            {
                _mouseDownObject = hit;
                SendMessage(hit, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                GameObject pressed = _mouseDownObject;
                _mouseDownObject = null;
                SendMessage(pressed, "OnMouseUp");
                if (hit == pressed)
                {
                    SendMessage(pressed, "OnMouseUpAsButton");
                }
            }
            else if (Input.GetMouseButton(0))
            {
                SendMessage(_mouseDownObject, "OnMouseDrag");
            }
            // OnMouseEnter and OnMouseExit are never sent here, unlike Unity, which sends them
            // when the mouse moves onto and off a collider.
            SendMessage(hit, "OnMouseOver");
        }

        /// <summary>
        /// A collider is seen through the camera on its own layer if there is one (drawn on top),
        /// else through Camera.main, else it is in screen pixels; of several the nearest wins.
        /// </summary>
        private static GameObject MouseTarget()
        {
            Camera main = Camera.main;
            Camera[] cameras = Object.FindObjectsOfType<Camera>();
            Vector3 mouse = Input.mousePosition;
            GameObject best = null;
            (bool, float) bestRank = (false, float.PositiveInfinity);
            // Only 2D colliders are hit-tested here, while Unity also sends these mouse messages
            // for 3D Colliders.
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                int layer = collider.gameObject.layer;
                if (!collider.isActiveAndEnabled || layer == IgnoreRaycastLayer)
                {
                    continue;
                }
                // One camera per collider is used here, chosen by layer, while Unity casts through
                // every camera, ordered by depth and filtered by its culling and event masks.
                Camera camera = cameras.FirstOrDefault(c => layer != 0 && c.gameObject.layer == layer && c.isActiveAndEnabled) ?? main;
                Vector3 point = mouse;
                float depth = collider.transform.position.z;
                if (camera != null)
                {
                    depth = (Quaternion.Inverse(camera.transform.rotation) * (collider.transform.position - camera.transform.position)).z;
                    point = camera.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, depth));
                }
                (bool, float) rank = (camera != null && camera != main, depth);
                if (collider.OverlapPoint(point) && (best == null || (rank.Item1 && !bestRank.Item1) || (rank.Item1 == bestRank.Item1 && depth < bestRank.Item2)))
                {
                    best = collider.gameObject;
                    bestRank = rank;
                }
            }
            return best;
        }

        private static void SendMessage(GameObject go, string message)
        {
            if (go == null || !go.Live)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.Awoken && !behaviour.Destroyed)
                {
                    behaviour.Send(message);
                }
            }
        }
    }
}
