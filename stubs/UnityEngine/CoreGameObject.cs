// Stand-in for the Unity engine's GameObject/Component model (UnityEngine), not the engine itself.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Scene = SceneManager.Target;
            Attach(new Transform());
            EngineLoop.Register(this);
        }

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal IReadOnlyList<Component> Components => _components;

        /// <summary>The scene of a root object; children belong to their root's scene.</summary>
        internal SceneData Scene { get; set; }

        internal bool MarkedPrefab { get; set; }

        internal bool Dying { get; set; }

        internal bool IsPrefab => MarkedPrefab || (!(transform.parent is null) && transform.parent.gameObject.IsPrefab);

        /// <summary>Active in the hierarchy and part of the world (not a prefab template).</summary>
        internal bool Live => activeInHierarchy && !IsPrefab;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasLive = Live;
            _activeSelf = value;
            if (wasLive != Live)
            {
                EngineLoop.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds what [RequireComponent] asks for first; a Transform type replaces the Transform.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                ReplaceTransform(type);
                return transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.Type) is null)
                {
                    AddComponent(require.Type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Cloner.FillDefaults(component, 0);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Register(behaviour);
            }
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            _components.Add(component);
        }

        internal void Detach(Component component) => _components.Remove(component);

        /// <summary>Depth first from this object, skipping inactive objects unless asked.</summary>
        private bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return false;
            }
            foreach (Component component in _components)
            {
                if (component is T match)
                {
                    found.Add(match);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in transform.Children)
            {
                if (child.gameObject.Collect(found, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        private void ReplaceTransform(Type type)
        {
            Transform old = transform;
            Transform replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.Owner = this;
            replacement.TakeOver(old);
            _components[0] = replacement;
            old.Destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject Owner { get; set; }

        public GameObject gameObject => Owner;

        public Transform transform => Owner.transform;

        public T GetComponent<T>() => Owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => Owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.Live;
    }
}
