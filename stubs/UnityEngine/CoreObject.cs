// Stand-in for the Unity engine's Object and ScriptableObject (UnityEngine), not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    /// <summary>
    /// A destroyed object compares equal to null and converts to false, as in Unity.
    /// </summary>
    public class Object
    {
        private static int _nextId;

        private string _name = "";

        internal int InstanceId { get; } = ++_nextId;

        internal bool Destroyed { get; set; }

        public string name
        {
            get => this is Component component ? component.gameObject.name : _name;
            set
            {
                if (this is Component component)
                {
                    component.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.Destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = Cloner.SourceOf(original).transform;
            return Cloner.Instantiate(original, null, source.position, source.rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Cloner.Instantiate(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Instantiate(original, parent, position, rotation);

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null))
            {
                EngineLoop.ScheduleDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!(obj is null))
            {
                // allowDestroyingAssets is ignored in this stub, so any object is destroyed at
                // once, unlike Unity, which refuses to destroy an asset unless that argument is
                // true.
                EngineLoop.DestroyNow(obj);
            }
        }

        /// <summary>Moves a root GameObject (with its children) to the scene that single loads keep.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            if (go.transform.parent is null)
            {
                go.Scene = SceneManagement.SceneManager.DontDestroy;
            }
            else
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
        }

        /// <summary>Components (or GameObjects) of the live world; inactive ones only when asked.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.AllLiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    found.Add(self);
                }
                foreach (Component component in go.Components)
                {
                    if (component is T match)
                    {
                        found.Add(match);
                    }
                }
            }
            return found.ToArray();
        }
    }
#pragma warning restore CS0660, CS0661

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            Cloner.FillDefaults(instance, 0);
            return instance;
        }
    }
}
