// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events), not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added while a scene build() runs are persistent (as if set in the scene file):
    /// Instantiate copies them, pointed at the copies, and RemoveAllListeners keeps them. Other
    /// listeners are runtime ones, which Instantiate leaves behind (except on prefab templates,
    /// where only the host can have added them).
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _persistent = new List<Delegate>();
        private readonly List<Delegate> _runtime = new List<Delegate>();

        public void RemoveAllListeners() => _runtime.Clear();

        protected void Add(Delegate listener) => (SceneManagement.SceneManager.Building ? _persistent : _runtime).Add(listener);

        protected void Remove(Delegate listener) => _runtime.Remove(listener);

        /// <summary>Persistent listeners first, then runtime ones, as they were when the call began.</summary>
        protected IEnumerable<T> Listeners<T>() where T : Delegate => _persistent.Concat(_runtime).Cast<T>().ToArray();

        internal UnityEventBase Clone(Dictionary<Object, Object> map, bool allListeners)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate listener in allListeners ? _persistent.Concat(_runtime) : _persistent)
            {
                copy._persistent.Add(listener.Target is Object target && map.TryGetValue(target, out Object clone)
                    ? Delegate.CreateDelegate(listener.GetType(), clone, listener.Method)
                    : listener);
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners<UnityAction>())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in Listeners<UnityAction<T0>>())
            {
                listener(arg0);
            }
        }
    }
}
