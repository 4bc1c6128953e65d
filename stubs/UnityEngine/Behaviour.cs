// Stand-in for the Unity engine: Behaviour and MonoBehaviour with the engine's messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        /// <summary>Enabling or disabling a behaviour on an active object sends OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                    return;
                m_Enabled = value;
                if (m_GameObject != null)
                    Refresh(m_GameObject.activeInHierarchy);
            }
        }

        internal virtual void Refresh(bool objectActive) { }
    }

    /// <summary>
    /// Gets Awake, OnEnable, Start, Update, OnDisable and OnDestroy (declared with any access, in the class or a
    /// base class) as the engine sends them; see EngineHost.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private bool awoken, onEnableSent;
        internal bool started;

        /// <summary>Runs the routine's first step now; the frame step runs the rest.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException("routine");
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        internal bool Ready { get { return !destroyed && enabled && awoken && m_GameObject.activeInHierarchy; } }

        internal override void Refresh(bool objectActive)
        {
            if (destroyed)
                return;
            if (!objectActive)
            {
                EngineHost.StopCoroutines(this);
                if (onEnableSent)
                {
                    onEnableSent = false;
                    Send("OnDisable");
                }
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
                if (destroyed || !m_GameObject.activeInHierarchy)
                    return;
            }
            if (enabled && !onEnableSent)
            {
                onEnableSent = true;
                Send("OnEnable");
            }
            else if (!enabled && onEnableSent)
            {
                onEnableSent = false;
                Send("OnDisable");
            }
        }

        internal void OnDestroying()
        {
            EngineHost.behaviours.Remove(this);
            EngineHost.StopCoroutines(this);
            if (onEnableSent)
            {
                onEnableSent = false;
                Send("OnDisable");
            }
            if (awoken)
                Send("OnDestroy");
        }

        /// <summary>Calls the parameterless method of that name if there is one; an exception is logged.</summary>
        internal void Send(string methodName)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null)
                return;
            try
            {
                // Any of these messages that returns an IEnumerator starts a coroutine here; of
                // them, Unity runs only Start as a coroutine.
                IEnumerator routine = method.Invoke(this, null) as IEnumerator;
                if (routine != null)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, this);
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            lock (methods)
            {
                Dictionary<string, MethodInfo> byName;
                if (!methods.TryGetValue(type, out byName))
                    methods[type] = byName = new Dictionary<string, MethodInfo>();
                MethodInfo method;
                if (!byName.TryGetValue(methodName, out method))
                {
                    for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                        method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    byName[methodName] = method;
                }
                return method;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private int waitFrame;
        private float waitUntil;
        private Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Not before the next frame, and not before its WaitForSeconds or Coroutine is through.</summary>
        internal bool Ready
        {
            get { return EngineHost.frameCount > waitFrame && Time.time >= waitUntil && (waitFor == null || waitFor.done); }
        }

        internal void Advance()
        {
            waitFor = null;
            waitUntil = 0f;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e, owner);
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                // Every other yielded value waits one frame; Unity waits on further instructions,
                // such as an AsyncOperation or a CustomYieldInstruction, until they finish.
                waitFrame = EngineHost.frameCount;
                if (current is WaitForSeconds)
                    waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                else
                    waitFor = current as Coroutine;
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>The host's frame loop: call Step once a frame.</summary>
    public static class EngineHost
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;

        /// <summary>
        /// Advances Time by deltaTime, sends Start (once, before the first Update) and then Update to every enabled
        /// behaviour on an active object, then steps the coroutines.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            // The frame time is taken as given, while Unity caps deltaTime at
            // Time.maximumDeltaTime.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviour.Ready && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in live)
                if (behaviour.Ready && behaviour.started)
                    behaviour.Send("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                    continue;
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutine.done = true;
                else if (coroutine.Ready)
                    coroutine.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Brings the behaviours of this object and its children up to its active state.</summary>
        internal static void Refresh(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (Component component in go.components.ToArray())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                    behaviour.Refresh(active);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
                if (ReferenceEquals(coroutine.owner, owner))
                    coroutine.done = true;
        }
    }
}
