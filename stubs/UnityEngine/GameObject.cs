// Stand-in for the Unity engine: GameObject with its components and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject owns its component list, which starts with its Transform; lookups skip
    /// destroyed components and walk child Transforms depth first, while changes of activation and
    /// newly added behaviours are passed to EngineHost.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform m_Transform;
        private bool m_ActiveSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)Attach(typeof(Transform));
        }

        public Transform transform { get { return m_Transform; } }

        /// <summary>
        /// Any int is kept here; Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activation sends Awake/OnEnable, deactivation OnDisable, through the children too.</summary>
        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
                return;
            m_ActiveSelf = value;
            EngineHost.Refresh(this);
        }

        /// <summary>On an object active in the hierarchy a behaviour gets Awake and OnEnable at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T));
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                EngineHost.behaviours.Add(behaviour);
                behaviour.Refresh(activeInHierarchy);
            }
            return component;
        }

        private Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T && !component.destroyed)
                    return (T)(object)component;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>This object and its children, depth first; inactive ones only with includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component component in components)
                if (component is T && !component.destroyed)
                    found.Add((T)(object)component);
            foreach (Transform child in m_Transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>Calls the method of that name (any access, no arguments) on each behaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null && !behaviour.destroyed)
                    behaviour.Send(methodName);
            }
        }
    }
}
