/*
 * Drives a set of inspector-configured targets from one three-valued state. Setting State marks
 * the controller initialized. On a real change it pushes the new state to every active-state,
 * color, collider and parent-transform target and to each non-null child controller, then raises
 * Changed. Each target keeps its own copy of the state, reapplies its effect only when that copy
 * changes, and leaves its object untouched for DEFAULT. Start applies the inspector's initial
 * state only if nothing set State earlier, so a caller that sets State before Start wins.
 */
using System;
using UnityEngine;

public class ToggleController : MonoBehaviour
{
    public event Action Changed;

    public enum ToggleState
    {
        DEFAULT = 0,
        ON = 1,
        OFF = 2
    }

    /// <summary>
    /// Starts as DEFAULT (0) until State is first assigned.
    /// </summary>
    private ToggleState m_state;

    public ToggleState State
    {
        get
        {
            return m_state;
        }

        set
        {
            // Set before the equality check, so even assigning the current value counts as
            // initialization and stops Start from applying m_initialState.
            m_initialized = true;

            if (m_state != value)
            {
                m_state = value;
                UpdateObjects();

                // Raised only after every target has been updated, so listeners see the state
                // already applied.
                if (Changed != null)
                {
                    Changed();
                }
            }
        }
    }

    [SerializeField]
    private ToggleState m_initialState;

    [SerializeField]
    private ActiveStateToggle[] m_activeStateToggles;

    [SerializeField]
    private ColorToggle[] m_colorToggles;

    [SerializeField]
    private ColliderToggle[] m_colliderToggles;

    [SerializeField]
    private ParentTransformToggle[] m_parentTransformToggles;

    [SerializeField]
    private ToggleController[] m_subToggleControllers;

    private bool m_initialized;

    /// <summary>
    /// Maps true to ON and false to OFF; this path never yields DEFAULT.
    /// </summary>
    public void Toggle(bool turnOn)
    {
        State = turnOn ? ToggleState.ON : ToggleState.OFF;
    }

    private void Start()
    {
        // Only initialize from the inspector-defined state if something else didn't already initialize it.
        if (!m_initialized)
        {
            State = m_initialState;
        }
    }

    /// <summary>
    /// Targets are updated in a fixed order: active state, color, collider, parent, then child
    /// controllers. Only child controller entries are checked for null; each non-null child runs
    /// its own State setter, which in turn updates its targets and raises its Changed.
    /// </summary>
    protected virtual void UpdateObjects()
    {
        for (int i = 0; i < m_activeStateToggles.Length; ++i)
        {
            m_activeStateToggles[i].State = State;
        }

        for (int i = 0; i < m_colorToggles.Length; ++i)
        {
            m_colorToggles[i].State = State;
        }

        for (int i = 0; i < m_colliderToggles.Length; ++i)
        {
            m_colliderToggles[i].State = State;
        }

        for (int i = 0; i < m_parentTransformToggles.Length; ++i)
        {
            m_parentTransformToggles[i].State = State;
        }

        for (int i = 0; i < m_subToggleControllers.Length; ++i)
        {
            if (m_subToggleControllers[i] == null)
            {
                continue;
            }

            m_subToggleControllers[i].State = State;
        }
    }

    /// <summary>
    /// Base for one toggled target. It keeps its own copy of the state, so reassigning the same
    /// value does not rerun UpdateObject.
    /// </summary>
    public abstract class ToggleObject<TObject> where TObject : UnityEngine.Object
    {
        private ToggleState m_state;
        [SerializeField]
        protected TObject m_objectToToggle;

        public ToggleState State
        {
            get
            {
                return m_state;
            }

            set
            {
                if (m_state != value)
                {
                    m_state = value;
                    UpdateObject();
                }
            }
        }

        protected abstract void UpdateObject();
    }

    [Serializable]
    public class ActiveStateToggle : ToggleObject<GameObject>
    {
        [SerializeField]
        private bool m_ActiveWhenOn = true;

        protected override void UpdateObject()
        {
            if (m_objectToToggle != null && State != ToggleState.DEFAULT)
            {
                // m_ActiveWhenOn picks which state shows the object: with true, ON activates and
                // OFF deactivates; with false, the mapping is reversed.
                NGUITools.SetActiveSelf(m_objectToToggle, m_ActiveWhenOn ? (State == ToggleState.ON) : (State == ToggleState.OFF));
            }
        }
    }

    [Serializable]
    public class ColorToggle : ToggleObject<UIWidget>
    {
        [SerializeField]
        private Color m_onColor = Color.white;

        [SerializeField]
        private Color m_offColor = Color.gray;

        protected override void UpdateObject()
        {
            if (m_objectToToggle != null && State != ToggleState.DEFAULT)
            {
                m_objectToToggle.color = (State == ToggleState.ON) ? m_onColor : m_offColor;
            }
        }
    }

    [Serializable]
    public class ColliderToggle : ToggleObject<Collider>
    {
        protected override void UpdateObject()
        {
            if (m_objectToToggle != null && State != ToggleState.DEFAULT)
            {
                m_objectToToggle.enabled = (State == ToggleState.ON);
            }
        }
    }

    [Serializable]
    public class ParentTransformToggle : ToggleObject<Transform>
    {
        [SerializeField]
        private Transform m_parentWhenOn;

        [SerializeField]
        private Transform m_parentWhenOff;

        protected override void UpdateObject()
        {
            if (m_objectToToggle != null && State != ToggleState.DEFAULT)
            {
                // Either parent field may be left empty, in which case Unity moves the object to
                // the scene root.
                m_objectToToggle.parent = (State == ToggleState.ON) ? m_parentWhenOn : m_parentWhenOff;
            }
        }
    }
}
