/*
 * A ScriptableObject holding optional settings for an NGUI UILabel, each stored as a serialized
 * object with its own enabled flag. Apply first runs the parent asset's Apply recursively, then
 * this asset's settings, so any setting enabled here overwrites the value the parent wrote.
 * Disabled settings leave the label's current value in place. The font setting is handled
 * differently: the nearest asset in the chain with font enabled is the only one that writes it.
 * The Has*Setting properties report whether a setting is enabled here or anywhere up the parent
 * chain.
 */
using System;
using UnityEngine;

public class LabelSettings : ScriptableObject
{
	/// <summary>
	/// Base for every setting. Apply calls ApplyInternal only when m_enabled is set, so a disabled
	/// setting never touches the label.
	/// </summary>
	[Serializable]
	public abstract class Setting
	{
		/// <summary>
		/// Has no public setter, so it comes only from serialized data.
		/// </summary>
		[SerializeField]
		private bool m_enabled;

		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
		}

		public void Apply(UILabel label)
		{
			if (m_enabled)
			{
				ApplyInternal(label);
			}
		}

		/// <summary>
		/// Subclasses write their stored values onto the label here; it is reached only through
		/// Apply when the setting is enabled.
		/// </summary>
		protected abstract void ApplyInternal(UILabel label);
	}

	[Serializable]
	public class FontSetting : Setting
	{
		[SerializeField]
		private SotAFont m_sotaFont;

		[SerializeField]
		private Material m_material;

		/// <summary>
		/// Sets the material and true-type font, then clears the bitmap font.
		/// </summary>
		protected override void ApplyInternal(UILabel label)
		{
			// Each value is compared first, so an unchanged value is not reassigned; most settings
			// below follow the same pattern.
			if (label.material != m_material)
			{
				label.material = m_material;
			}
			Font font = m_sotaFont.GetFont();
			if (label.trueTypeFont != font)
			{
				label.trueTypeFont = font;
			}
			// Runs every time the setting applies, whether or not the font changed.
			label.bitmapFont = null;
		}
	}

	[Serializable]
	public class FontSizeSetting : Setting
	{
		[SerializeField]
		private int m_fontSize = 16;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.fontSize != m_fontSize)
			{
				label.fontSize = m_fontSize;
			}
		}
	}

	[Serializable]
	public class FontStyleSetting : Setting
	{
		[SerializeField]
		private FontStyle m_fontStyle;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.fontStyle != m_fontStyle)
			{
				label.fontStyle = m_fontStyle;
			}
		}
	}

	[Serializable]
	public class TextSetting : Setting
	{
		[SerializeField]
		private SerializedLocString m_textLoc;

		protected override void ApplyInternal(UILabel label)
		{
			// Unlike the other settings, this one has no comparison, so SetText is called on every
			// apply.
			label.SetText(m_textLoc.ToLocString());
		}
	}

	[Serializable]
	public class OverflowMethodSetting : Setting
	{
		[SerializeField]
		private UILabel.Overflow m_overflowMethod = UILabel.Overflow.ResizeFreely;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.overflowMethod != m_overflowMethod)
			{
				label.overflowMethod = m_overflowMethod;
			}
		}
	}

	[Serializable]
	public class AlignmentSetting : Setting
	{
		[SerializeField]
		private NGUIText.Alignment m_alignment;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.alignment != m_alignment)
			{
				label.alignment = m_alignment;
			}
		}
	}

	[Serializable]
	public class CrispnessSetting : Setting
	{
		[SerializeField]
		private UILabel.Crispness m_crispness = UILabel.Crispness.Always;

		protected override void ApplyInternal(UILabel label)
		{
			// The crispness value is written to keepCrispWhenShrunk.
			if (label.keepCrispWhenShrunk != m_crispness)
			{
				label.keepCrispWhenShrunk = m_crispness;
			}
		}
	}

	[Serializable]
	public class GradientSetting : Setting
	{
		[SerializeField]
		private bool m_applyGradient;

		[SerializeField]
		private ColorAsset.SerializedColor m_topColor;

		[SerializeField]
		private ColorAsset.SerializedColor m_bottomColor;

		/// <summary>
		/// The gradient flag and both colours are checked and written separately, so the colours
		/// are written even when m_applyGradient is false.
		/// </summary>
		protected override void ApplyInternal(UILabel label)
		{
			if (label.applyGradient != m_applyGradient)
			{
				label.applyGradient = m_applyGradient;
			}
			if (label.gradientTop != m_topColor.Color)
			{
				label.gradientTop = m_topColor.Color;
			}
			if (label.gradientBottom != m_bottomColor.Color)
			{
				label.gradientBottom = m_bottomColor.Color;
			}
		}
	}

	[Serializable]
	public class EffectSetting : Setting
	{
		[SerializeField]
		private UILabel.Effect m_style;

		[SerializeField]
		private ColorAsset.SerializedColor m_color;

		[SerializeField]
		private Vector2 m_distance = Vector2.one;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.effectStyle != m_style)
			{
				label.effectStyle = m_style;
			}
			if (label.effectColor != m_color.Color)
			{
				label.effectColor = m_color.Color;
			}
			if (label.effectDistance != m_distance)
			{
				label.effectDistance = m_distance;
			}
		}
	}

	[Serializable]
	public class SpacingSetting : Setting
	{
		[SerializeField]
		private bool m_useFloatSpacing;

		[SerializeField]
		private float m_floatSpacingX;

		[SerializeField]
		private float m_floatSpacingY;

		[SerializeField]
		private int m_spacingX;

		[SerializeField]
		private int m_spacingY;

		protected override void ApplyInternal(UILabel label)
		{
			// The float and the integer spacing values are all written regardless of
			// m_useFloatSpacing.
			if (label.useFloatSpacing != m_useFloatSpacing)
			{
				label.useFloatSpacing = m_useFloatSpacing;
			}
			if (label.floatSpacingX != m_floatSpacingX)
			{
				label.floatSpacingX = m_floatSpacingX;
			}
			if (label.floatSpacingY != m_floatSpacingY)
			{
				label.floatSpacingY = m_floatSpacingY;
			}
			if (label.spacingX != m_spacingX)
			{
				label.spacingX = m_spacingX;
			}
			if (label.spacingY != m_spacingY)
			{
				label.spacingY = m_spacingY;
			}
		}
	}

	[Serializable]
	public class MaxLinesSetting : Setting
	{
		[SerializeField]
		private int m_maxLines;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.maxLineCount != m_maxLines)
			{
				label.maxLineCount = m_maxLines;
			}
		}
	}

	[Serializable]
	public class EncodingSetting : Setting
	{
		[SerializeField]
		private bool m_useEncoding;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.supportEncoding != m_useEncoding)
			{
				label.supportEncoding = m_useEncoding;
			}
		}
	}

	[Serializable]
	public class ColorSetting : Setting
	{
		[SerializeField]
		private ColorAsset.SerializedColor m_color;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.color != m_color.Color)
			{
				label.color = m_color.Color;
			}
		}
	}

	[Serializable]
	public class FillPassesSetting : Setting
	{
		[SerializeField]
		private int m_fillPasses = 1;

		protected override void ApplyInternal(UILabel label)
		{
			if (label.fillPasses != m_fillPasses)
			{
				label.fillPasses = m_fillPasses;
			}
		}
	}

	/// <summary>
	/// Optional parent asset whose settings are applied before this one's. A null value ends the
	/// chain.
	/// </summary>
	[SerializeField]
	private LabelSettings m_parentSettings;

	[SerializeField]
	private FontSetting m_font;

	[SerializeField]
	private FontSizeSetting m_fontSize;

	[SerializeField]
	private FontStyleSetting m_fontStyle;

	[SerializeField]
	private TextSetting m_text;

	[SerializeField]
	private OverflowMethodSetting m_overflow;

	[SerializeField]
	private AlignmentSetting m_alignment;

	[SerializeField]
	private CrispnessSetting m_crispness;

	[SerializeField]
	private GradientSetting m_gradient;

	[SerializeField]
	private EffectSetting m_effect;

	[SerializeField]
	private SpacingSetting m_spacing;

	[SerializeField]
	private MaxLinesSetting m_maxLines;

	[SerializeField]
	private EncodingSetting m_encoding;

	[SerializeField]
	private ColorSetting m_color;

	[SerializeField]
	private FillPassesSetting m_fillPasses;

	/// <summary>
	/// Checks this asset first, then recurses up the chain. For example, if this asset has font
	/// disabled and its parent has it enabled, the result is true.
	/// </summary>
	public bool HasFontSetting
	{
		get
		{
			return m_font.Enabled || (m_parentSettings != null && m_parentSettings.HasFontSetting);
		}
	}

	public bool HasFontSizeSetting
	{
		get
		{
			return m_fontSize.Enabled || (m_parentSettings != null && m_parentSettings.HasFontSizeSetting);
		}
	}

	public bool HasFontStyleSetting
	{
		get
		{
			return m_fontStyle.Enabled || (m_parentSettings != null && m_parentSettings.HasFontStyleSetting);
		}
	}

	public bool HasTextSetting
	{
		get
		{
			return m_text.Enabled || (m_parentSettings != null && m_parentSettings.HasTextSetting);
		}
	}

	public bool HasOverflowSetting
	{
		get
		{
			return m_overflow.Enabled || (m_parentSettings != null && m_parentSettings.HasOverflowSetting);
		}
	}

	public bool HasAlignmentSetting
	{
		get
		{
			return m_alignment.Enabled || (m_parentSettings != null && m_parentSettings.HasAlignmentSetting);
		}
	}

	public bool HasCrispnessSetting
	{
		get
		{
			return m_crispness.Enabled || (m_parentSettings != null && m_parentSettings.HasCrispnessSetting);
		}
	}

	public bool HasGradientSetting
	{
		get
		{
			return m_gradient.Enabled || (m_parentSettings != null && m_parentSettings.HasGradientSetting);
		}
	}

	public bool HasEffectSetting
	{
		get
		{
			return m_effect.Enabled || (m_parentSettings != null && m_parentSettings.HasEffectSetting);
		}
	}

	public bool HasSpacingSetting
	{
		get
		{
			return m_spacing.Enabled || (m_parentSettings != null && m_parentSettings.HasSpacingSetting);
		}
	}

	public bool HasMaxLinesSetting
	{
		get
		{
			return m_maxLines.Enabled || (m_parentSettings != null && m_parentSettings.HasMaxLinesSetting);
		}
	}

	public bool HasEncodingSetting
	{
		get
		{
			return m_encoding.Enabled || (m_parentSettings != null && m_parentSettings.HasEncodingSetting);
		}
	}

	public bool HasColorSetting
	{
		get
		{
			return m_color.Enabled || (m_parentSettings != null && m_parentSettings.HasColorSetting);
		}
	}

	public bool HasFillPassesSetting
	{
		get
		{
			return m_fillPasses.Enabled || (m_parentSettings != null && m_parentSettings.HasFillPassesSetting);
		}
	}

	/// <summary>
	/// The public entry point always asks for the font to be applied. The recursion below decides
	/// which asset in the chain actually writes it.
	/// </summary>
	public void Apply(UILabel label)
	{
		Apply(label, true);
	}

	private void Apply(UILabel label, bool applyFont)
	{
		// A null label returns before the parent chain is touched.
		if (label == null)
		{
			return;
		}
		// The parent runs first so that settings here overwrite it. The font flag passed up is
		// false whenever this asset has its own font enabled. Trace A (font off) → B (font on) → C
		// (font on): A passes true to B, and B passes false to C. C skips its font, B writes its
		// font, and A's disabled font does nothing.
		if (m_parentSettings != null)
		{
			m_parentSettings.Apply(label, applyFont && !m_font.Enabled);
		}
		// When the caller passed false, this asset's font is skipped even if it is enabled,
		// because a nearer asset will write it.
		if (applyFont)
		{
			m_font.Apply(label);
		}
		// These run after the whole parent chain has applied. For each setting, the enabled value
		// nearest the asset that received the public call is the one that remains on the label.
		m_fontSize.Apply(label);
		m_fontStyle.Apply(label);
		m_text.Apply(label);
		m_overflow.Apply(label);
		m_alignment.Apply(label);
		m_crispness.Apply(label);
		m_gradient.Apply(label);
		m_effect.Apply(label);
		m_spacing.Apply(label);
		m_maxLines.Apply(label);
		m_encoding.Apply(label);
		m_color.Apply(label);
		m_fillPasses.Apply(label);
	}
}
