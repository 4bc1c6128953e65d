using UnityEngine;

/// <summary>
/// In Unity, asset is anything saved on disk as a file. This type defines an asset to serialize colors.
/// </summary>
public class ColorAsset : ScriptableObject
{
    [SerializeField] private SerializedColor m_color;
    /// <summary>Returns the color being serialized.</summary>
    public Color Color
    {
        get { return m_color.Color; }
    }

    [System.Serializable]
    public class SerializedColor
    {
        /// <summary>
        /// Caps chains of ColorAsset references, so a cycle such as A→B→A stops at depth 10 instead
        /// of overflowing the stack.
        /// </summary>
        const int kMaxRecurseLevels = 10;
        static readonly Color kErrorColor = Color.magenta;

        /// <summary>
        /// Types of colors that can be stored in this object.
        /// </summary>
        /// <remarks>
        /// More types can be added.  Be sure and update GetColorInternal to handle them.
        /// </remarks>
        public enum ColorType
        {
            StandardTextColor,
            ColorAsset,
            Custom
        }

        static readonly Color kNullColor = Color.clear;

        [SerializeField] private ColorType m_colorType;

        [SerializeField] private TextColor m_textColor;
        [SerializeField] private ColorAsset m_colorAsset;
        [SerializeField] private Color m_color = Color.white;

        /// <summary>Returns the color being serialized.</summary>
        public Color Color { get { return GetColorInternal(0); } }

        private Color GetColorInternal(int recurseLevel)
        {
            if (recurseLevel > kMaxRecurseLevels)
            {
                PortDebug.LogErrorFormat("Exceeded {0} levels of recursion for SerializedColor.GetColor.  Did you make an infinite loop?", kMaxRecurseLevels);
                return kErrorColor;
            }

            switch (m_colorType)
            {
                case ColorType.StandardTextColor:
                    return m_textColor.GetColor();

                case ColorType.ColorAsset:
                    // A missing asset reference shows up as magenta instead of failing.
                    if (m_colorAsset == null)
                        return kErrorColor;

                    // BIG NOTE: GetColor is implemented this way so that data hierarchies are stripped and a single, 
                    // fully-resolved value is returned. That way, we can keep references to assets instead of 
                    // serializing values that are duplicated throughout the project.
                    return m_colorAsset.m_color.GetColorInternal(recurseLevel + 1);

                case ColorType.Custom:
                    return m_color;

                default:
                    PortDebug.LogErrorFormat("Unrecognized ColorType: {0}", m_colorType);
                    return kErrorColor;
            }
        }

        public static implicit operator Color(SerializedColor serializedColor)
        {
            // A null SerializedColor converts to transparent, while an unresolvable one shows as
            // magenta.
            return serializedColor != null ? serializedColor.Color : kNullColor;
        }
    }
}
