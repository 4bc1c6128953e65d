// Stand-in for the Unity engine: Object (destroyed objects compare equal to null) and ScriptableObject.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Objects count as null once destroyed, through ==, != and the bool conversion; Destroy acts
    /// at once here and sends OnDisable and OnDestroy through the behaviours, unlike Unity, which
    /// defers destruction to the end of the current frame.
    /// </summary>
    public class Object
    {
        private string m_Name = "";
        internal bool destroyed;

        /// <summary>A component shares the name of its GameObject.</summary>
        public string name
        {
            get
            {
                Component component = this as Component;
                return component != null && (object)component.m_GameObject != null ? component.m_GameObject.name : m_Name;
            }
            set
            {
                Component component = this as Component;
                if (component != null && (object)component.m_GameObject != null)
                    component.m_GameObject.name = value;
                else
                    m_Name = value;
            }
        }

        private static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy go out, the object then equals null. A GameObject takes its
        /// components and children with it. The Transform cannot be destroyed on its own.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
                return;
            }
            Component component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (component != null)
            {
                DestroyComponent(component);
                component.m_GameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                if (!(component is Transform))
                    DestroyComponent(component);
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
                behaviour.OnDestroying();
            component.destroyed = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance in this stub; Unity also calls Awake and OnEnable on a
        /// newly created ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
