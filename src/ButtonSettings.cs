using UnityEngine;

/// <summary>
/// Defines behavior of a UiActions UIButton via serialized data.
/// <remarks>
/// Currently only contains color settings, but can be extended to include more.
/// </remarks>
/// </summary>
public class ButtonSettings : ScriptableObject
{
    [SerializeField] private ButtonSettings                 m_parentSettings;

    [SerializeField] private TransitionDurationSetting      m_transition;
    [SerializeField] private HoverColorSetting              m_hover;
    [SerializeField] private PressedColorSetting            m_pressed;
    [SerializeField] private DisabledColorSetting           m_disabled;

    /// <summary>True if any of these settings contain transition setting.</summary>
    public bool HasTransitionSetting
    {
        // A setting counts as present if it is enabled here or anywhere up the parent chain.
        get { return m_transition.Enabled || (m_parentSettings != null && m_parentSettings.HasTransitionSetting); }
    }
    /// <summary>True if any of these settings contain hover setting.</summary>
    public bool HasHoverSetting
    {
        get { return m_hover.Enabled || (m_parentSettings != null && m_parentSettings.HasHoverSetting); }
    }
    /// <summary>True if any of these settings contain pressed setting.</summary>
    public bool HasPressedSetting
    {
        get { return m_pressed.Enabled || (m_parentSettings != null && m_parentSettings.HasPressedSetting); }
    }
    /// <summary>True if any of these settings contain disabled setting.</summary>
    public bool HasDisabledSetting
    {
        get { return m_disabled.Enabled || (m_parentSettings != null && m_parentSettings.HasDisabledSetting); }
    }

#region Abstract classes
    /// <summary>Base class for any setting.</summary>
    [System.Serializable]
    public abstract class Setting
    {
        [SerializeField] private bool m_enabled;

        /// <summary>Enables or disables this setting.</summary>
        /// <remarks>
        /// You can use this to disable a parent value from being used by a child setting.
        /// </remarks>
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>Merges this settings with given UIButtonColor.</summary>
        /// <param name="button">Button to apply this setting to.</param>
        public void Apply(UIButtonColor button)
        {
            // A disabled setting leaves the button's current value unchanged, so a value applied
            // by a parent stays in place.
            if (m_enabled)
                ApplyInternal(button);
        }
        /// <summary>Override method to apply type-specific settings to UIButtonColor</summary>
        /// <param name="button">Button to update. Guaranteed to not be null.</param>
        protected abstract void ApplyInternal(UIButtonColor button);
    }

    /// <summary>Base class for settings deriving from buttoncolor.  Needs to define how to set that color.</summary>
    [System.Serializable] public abstract class ColorSetting : Setting
    {
        [SerializeField] protected ColorAsset.SerializedColor m_color;
    }
#endregion // Abstract classes

#region Setting Implementations
    /// <summary>Defines what duration the UIButton shall use for color transitions.</summary>
    [System.Serializable]
    public class TransitionDurationSetting : Setting
    {
        [SerializeField] float m_duration = 0.1f;

        protected override void ApplyInternal(UIButtonColor button)
        {
            button.duration = m_duration;
        }
    }
    /// <summary>Defines what hover color the UIButton shall use.</summary>
    [System.Serializable]
    public class HoverColorSetting : ColorSetting
    {
        protected override void ApplyInternal(UIButtonColor button)
        {
            button.hover = m_color.Color;
        }
    }
    /// <summary>Defines what pressed color the UIButton shall use.</summary>
    [System.Serializable]
    public class PressedColorSetting : ColorSetting
    {
        protected override void ApplyInternal(UIButtonColor button)
        {
            button.pressed = m_color.Color;
        }
    }
    /// <summary>Defines what disabled color the UIButton shall use.</summary>
    [System.Serializable]
    public class DisabledColorSetting : ColorSetting
    {
        protected override void ApplyInternal(UIButtonColor button)
        {
            button.disabledColor = m_color.Color;
        }
    }
#endregion // Setting Implementations

    /// <summary>Merges this settings with given UIButtonColor.</summary>
    /// <param name="button">Button to apply settings to.</param>
    public void Apply(UIButtonColor button)
    {
        if (button == null)
            return;

        // The parent is applied first, so any setting enabled here overrides it, and parents are
        // applied recursively up the chain.
        if (m_parentSettings != null)
            m_parentSettings.Apply(button);

        m_transition.Apply(button);
        m_hover.Apply(button);
        m_pressed.Apply(button);
        m_disabled.Apply(button);
    }
}
