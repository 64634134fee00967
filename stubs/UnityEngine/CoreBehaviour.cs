// Stand-in for the Unity engine's MonoBehaviour and its messages (UnityEngine), not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Messages (Awake, OnEnable, Start, Update, ...) are found by name on the script's class
    /// hierarchy, private or public, and called in Unity's order by the engine loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool Registered { get; set; }

        internal bool Deferred { get; set; }

        internal bool Awoken { get; private set; }

        internal bool IsOn { get; private set; }

        internal bool Started { get; set; }

        /// <summary>Runs the routine up to its first yield now; fails on an inactive object, as in Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.AddCoroutine(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        /// <summary>
        /// Brings the script in line with its object: Awake the first time the object is live,
        /// then OnEnable or OnDisable as enabled and live change; coroutines stop when not live.
        /// </summary>
        internal void Refresh()
        {
            if (!Registered || Deferred || Destroyed || gameObject.Dying)
            {
                return;
            }
            if (!gameObject.Live)
            {
                if (IsOn)
                {
                    IsOn = false;
                    Send("OnDisable");
                }
                StopAllCoroutines();
                return;
            }
            if (!Awoken)
            {
                Awoken = true;
                Send("Awake");
                if (Destroyed || !gameObject.Live)
                {
                    return;
                }
            }
            if (enabled && !IsOn)
            {
                IsOn = true;
                Send("OnEnable");
            }
            else if (!enabled && IsOn)
            {
                IsOn = false;
                Send("OnDisable");
            }
        }

        internal void Disable()
        {
            if (IsOn)
            {
                IsOn = false;
                Send("OnDisable");
            }
            StopAllCoroutines();
        }

        /// <summary>Calls the named message if the script has it; an exception is logged, as Unity does.</summary>
        internal object Send(string message, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            if (_messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == argCount && !method.IsGenericMethodDefinition)
                    {
                        found = method;
                        break;
                    }
                }
            }
            _messages[(type, message)] = found;
            return found;
        }
    }
}
