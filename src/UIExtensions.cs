/*
 * Extension methods that act on NGUI interface hierarchies and turn values into display strings.
 * Several features have one overload that does the work and Component, GameObject or Transform
 * overloads that only forward to it, so each behaviour lives in one place. Showing or hiding a
 * hierarchy chains the collider toggle with either an alpha tween or an immediate alpha set on
 * every panel found. The hit tests map a world point into a texture's UV space and sample its
 * alpha. The string helpers build localized or plain strings for time spans, numbers, colors and
 * key codes, and the wrapping helper overwrites NGUIText's shared static settings as it goes.
 */
using System;
using Object = UnityEngine.Object;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;
using Rect = UnityEngine.Rect;
using Bounds = UnityEngine.Bounds;
using Camera = UnityEngine.Camera;
using Color = UnityEngine.Color;
using Color32 = UnityEngine.Color32;
using GameObject = UnityEngine.GameObject;
using Texture = UnityEngine.Texture;

using UnityEngine;
using TimeSpan = System.TimeSpan;

/// <summary>
/// Static methods used to extend certain UI components.
/// </summary>
public static class UIExtensions {
    #region Constants

    /// <summary>
    /// Alpha cut-off used by both TestAlpha hit tests: a sampled pixel counts as a hit only when
    /// its alpha is strictly greater than this, so an alpha of exactly 0.1 is treated as empty.
    /// </summary>
    private const float kTestAlphaMinAlpha = 0.1f;

    /// <summary>
    /// Custom .NET numeric format with group separators and no decimals, for example 1234567
    /// becomes "1,234,567" when the current culture uses commas. The separator follows the current
    /// culture because ToString is called without a format provider.
    /// </summary>
    public const string kIntegerFormat = "#,0";
    /// <summary>
    /// Like the integer format but keeps at most one optional decimal digit, so 1234.56f becomes
    /// "1,234.6" and 12.0f becomes "12" with no trailing ".0".
    /// </summary>
    public const string kDecimalFormat = "#,0.#";

    #endregion

    #region Methods

    /// <summary>
    /// Show or hide all child components of a UI component.
    /// </summary>
    /// <param name="parent">Parent gameObject of the UI component.</param>
    /// <param name="show">If <c>true</c>, all UIPanels are shown, otherwise they're hidden.</param>
    /// <param name="tweenDuration">If greater than 0f, this is duration for each panel's
    /// alpha change, otherwise the alpha will be set immediately.</param>
    public static void ShowUIInChildren(this GameObject parent, bool show, float tweenDuration) {
        // Colliders are switched before the alpha change starts, so a hidden hierarchy stops
        // receiving input at once, even while it is still fading out.
        parent.EnableCollidersInChildren(show);

        // A duration of zero or any negative value skips tweening altogether and snaps every panel
        // to the target alpha in the same call.
        if (tweenDuration > 0f) {
            // Uses the two-argument tween overload, so each panel fades from whatever alpha it
            // currently has to 1 or 0 rather than restarting from a fixed value.
            parent.TweenPanelsInChildren(tweenDuration, (show ? 1f : 0f));
        } else {
            // Immediate path: every active UIPanel under the parent gets alpha 1 when shown and 0
            // when hidden.
            parent.SetAlphaOnPanelsInChildren(show ? 1f : 0f);
        }
    }

    /// <inheritdoc cref="ShowUIInChildren(GameObject,bool,float)"/>
    public static void ShowUIInChildren(this Component parent, bool show, float tweenDuration) {
        // Forwards through the component's gameObject, so the search for colliders and panels
        // starts at the object the component sits on.
        parent.gameObject.ShowUIInChildren(show, tweenDuration);
    }

    #region Bounds

    /// <summary>
    /// Center all child components of a UI component.
    /// </summary>
    /// <param name="parent">Parent transform of the UI component.</param>
    /// <param name="considerInactive">If <c>true</c>, all inactive widgets are also counted in the bounds calculation.</param>
    public static void CenterChildren(this Transform parent, bool considerInactive) {
        // Bounds of all widgets under the parent, expressed in the parent's local space;
        // considerInactive only changes which widgets are counted here, not which children are
        // moved below.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(parent, considerInactive);

        Vector3 pos;
        // Iterating a Transform visits only its direct children, inactive ones included, so
        // grandchildren move only along with their parent.
        foreach (Transform child in parent) {
            pos = child.localPosition;
            // Shifts each child by the negative horizontal center of the combined bounds so the
            // group ends up centered on the parent's origin. Example: bounds center x = 30 and a
            // child at x = 100 gives 70. The y and z positions are left untouched.
            pos.x -= bounds.center.x;
            child.localPosition = pos;
        }
    }

    /// <inheritdoc cref="CenterChildren(Transform,bool)"/>
    public static void CenterChildren(this GameObject parent, bool considerInactive) {
        // The GameObject form forwards to the Transform form, which holds the centering logic.
        parent.transform.CenterChildren(considerInactive);
    }

    /// <inheritdoc cref="CenterChildren(Transform,bool)"/>
    public static void CenterChildren(this Component parent, bool considerInactive) {
        // Component form, also routed through the Transform form via the component's transform.
        parent.transform.CenterChildren(considerInactive);
    }

    /// <summary>
    /// Returns the whole screen rectangle expressed in the local space of the given transform,
    /// computed by projecting the screen's bottom-left and top-right corners through the camera.
    /// The two margin flags are accepted as arguments but the body does not read them.
    /// </summary>
    public static Bounds GetLocalScreenBounds(this Transform transform, Camera camera, bool useTopMargin,
        bool useBottomMargin) {
        // Both arguments are dereferenced below, so a null transform or camera is rejected up
        // front with ArgumentNullException naming the argument.
        if (transform == null) {
            throw new ArgumentNullException("transform");
        }

        if (camera == null) {
            throw new ArgumentNullException("camera");
        }

        var bottomLeft = Vector3.zero;
        // Screen corner in pixels; bottom-left is the origin of Unity screen space, so width and
        // height together give the top-right corner.
        var topRight = new Vector3(Screen.width, Screen.height);

        // Each screen corner goes screen to world through the camera, then world to the
        // transform's local space. Both points are converted the same way so the box below is
        // built entirely in local coordinates.
        bottomLeft = transform.InverseTransformPoint(camera.ScreenToWorldPoint(bottomLeft));
        topRight = transform.InverseTransformPoint(camera.ScreenToWorldPoint(topRight));

        // Starting from a zero-size box at one corner and encapsulating the other yields a box
        // spanning both, whichever of them ends up with the smaller coordinates after the
        // conversion.
        var bounds = new Bounds(bottomLeft, Vector3.zero);
        bounds.Encapsulate(topRight);

        return bounds;
    }

    #endregion

    #region UIWidget

    /// <summary>
    /// Fade the panels in all children of an UI component.
    /// </summary>
    /// <param name="parent">Parent gameObject of the UI component.</param>
    /// <param name="duration">Duration of the tween, or instantly if 0.</param>
    /// <param name="toAlpha">Alpha of the panels at the end of the tween.</param>
    /// <param name="fromAlpha">Alpha of the panels at the start of the tween.</param>
    public static void TweenPanelsInChildren(this GameObject parent, float duration, float toAlpha, float fromAlpha) {
        // GetComponentsInChildren without an include-inactive flag returns only active panels, and
        // the parent's own UIPanel is included if it has one.
        foreach (var panel in parent.GetComponentsInChildren<UIPanel>()) {
            var tween = TweenAlpha.Begin(panel.gameObject, duration, toAlpha);
            // Overwrites the tween's start value after Begin, so the fade starts at fromAlpha
            // instead of at the panel's current alpha.
            tween.from = fromAlpha;
        }
    }

    /// <inheritdoc cref="TweenPanelsInChildren(GameObject,float,float,float)"/>
    /// Use the widgets' current alpha for the tween starting point.
    public static void TweenPanelsInChildren(this GameObject parent, float duration, float toAlpha) {
        // Same walk over active panels as the four-argument overload, but the tween is left to
        // start from each panel's current alpha.
        foreach (var panel in parent.GetComponentsInChildren<UIPanel>()) {
            TweenAlpha.Begin(panel.gameObject, duration, toAlpha);
        }
    }

    /// <inheritdoc cref="TweenPanelsInChildren(GameObject,float,float,float)"/>
    public static void TweenPanelsInChildren(this Component parent, float duration, float toAlpha, float fromAlpha) {
        // Component overloads forward to the GameObject versions using the component's gameObject.
        parent.gameObject.TweenPanelsInChildren(duration, toAlpha, fromAlpha);
    }

    /// <inheritdoc cref="TweenPanelsInChildren(GameObject,float,float)"/>
    public static void TweenPanelsInChildren(this Component parent, float duration, float toAlpha) {
        // Three-argument component form, starting from the panels' current alpha.
        parent.gameObject.TweenPanelsInChildren(duration, toAlpha);
    }

    /// <summary>
    /// Enables or disables all colliders in the children of a UI component.
    /// </summary>
    /// <param name="parent">Parent gameObject of the UI component.</param>
    /// <param name="enable">If <c>true</c>, all colliders are enabled.</param>
    public static void EnableCollidersInChildren(this GameObject parent, bool enable = true) {
        // Passing true also collects colliders on inactive objects, so a hierarchy that is later
        // activated already has the intended collider state.
        var colliders = parent.GetComponentsInChildren<Collider>(true);

        foreach (var collider in colliders) {
            // Looks for a UIButton on the same object as the collider; buttons elsewhere in the
            // hierarchy do not affect this collider.
            var button = collider.GetComponent<UIButton>();

            // if one of the colliders in the component
            // is on a UIButton component, just use that component
            if (button != null) {
                // Routed through the button's isEnabled property so the button itself handles the
                // change instead of the raw collider being toggled underneath it.
                button.isEnabled = enable;
            } else {
                // Plain colliders with no UIButton on their object are enabled or disabled
                // directly.
                collider.enabled = enable;
            }
        }
    }

    /// <inheritdoc cref="EnableCollidersInChildren(GameObject,bool)"/>
    public static void EnableCollidersInChildren(this Component parent, bool enable = true) {
        // Component form; enable defaults to true here as well, so calling it with no flag turns
        // colliders on.
        parent.gameObject.EnableCollidersInChildren(enable);
    }

    /// <summary>
    /// Set the alpha on all the panels in an UI component.
    /// </summary>
    /// <param name="parent">Parent gameObject of the UI component.</param>
    /// <param name="alpha">Alpha value.</param>
    public static void SetAlphaOnPanelsInChildren(this GameObject parent, float alpha) {
        // Only active panels are found, because no include-inactive flag is passed; inactive
        // panels keep their old alpha.
        foreach (var panel in parent.GetComponentsInChildren<UIPanel>()) {
            panel.alpha = alpha;
        }
    }

    /// <inheritdoc cref="SetAlphaOnPanelsInChildren(GameObject,float)"/>
    public static void SetAlphaOnPanelsInChildren(this Component parent, float alpha) {
        // Component form of the immediate alpha set.
        parent.gameObject.SetAlphaOnPanelsInChildren(alpha);
    }
    #endregion

    #region UIPanel

    /// <summary>
    /// Refreshes all panels in the children of an UI component.
    /// </summary>
    /// <param name="parent">Parent gameObject of the UI component.</param>
    public static void RefreshPanelsInChildren(this GameObject parent) {
        // Calls Refresh on each active UIPanel under the parent, the parent's own panel included
        // if present.
        foreach (var panel in parent.GetComponentsInChildren<UIPanel>()) {
            panel.Refresh();
        }
    }
    #endregion

    #region UITexture

    /// <summary>
    /// Get the alpha on the part of the UITexture that contains the screen position.
    /// </summary>
    /// <param name="texture">Texture to test.</param>
    /// <param name="screenPosition">Alpha position.</param>
    /// <returns>True for non-alpha.</returns>
    public static bool TestAlpha(this UITexture texture, Vector2 screenPosition) {
        // Projects the screen point through the camera NGUI reports as current, so
        // UICamera.currentCamera must be non-null when this is called. The Vector2 becomes a
        // Vector3 with z = 0 before projection.
        var worldPosition = UICamera.currentCamera.ScreenToWorldPoint(screenPosition);

        // Delegates to the world-space overload, which does the bounds test and texture sampling.
        return texture.TestAlpha(worldPosition);
    }

    /// <summary>
    /// Get the alpha on the part of the UITexture that contains the world position.
    /// </summary>
    /// <param name="texture">Texture to test.</param>
    /// <param name="worldPosition">Alpha world position.</param>
    /// <returns>True for non-alpha.</returns>
    public static bool TestAlpha(this UITexture texture, Vector3 worldPosition) {
        // World-space box around the texture widget; false means inactive children are not counted
        // in it.
        var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(texture.transform, false);

        // give a little wavelength on the z-axis
        bounds.Expand(new Vector3(0f, 0f, 1f));

        // The input's depth is replaced with the box's center depth, so only x and y decide the
        // hit; the one-unit z expansion on the previous step keeps a flat box from failing
        // Contains on depth.
        worldPosition.z = bounds.center.z;

        // Points outside the widget's box are misses, and the texture is never read for them.
        if (!bounds.Contains(worldPosition)) {
            return false;
        }

        // Horizontal position as a fraction of the box width, 0 at the left edge and 1 at the
        // right. Example: box min x = 0, width 200, point x = 50 gives 0.25.
        float x = (worldPosition.x - bounds.min.x)/bounds.size.x;
        // Written as one minus the distance from the top, which equals the distance from the
        // bottom, so 0 is the bottom edge as UV space expects. Example: box min y = 0, height 100,
        // point y = 75 gives 1 - 25/100 = 0.75.
        float y = 1f - (bounds.max.y - worldPosition.y)/bounds.size.y;

        // Maps the fractions into the part of the texture the widget actually shows. With uvRect
        // (0.5, 0, 0.5, 1), x = 0.25 becomes 0.5 + 0.25 * 0.5 = 0.625.
        x = texture.uvRect.xMin + x*texture.uvRect.width;
        y = texture.uvRect.yMin + y*texture.uvRect.height;

        Color color;
        try {
            // mainTexture must be a Texture2D that Unity allows scripts to read; a failed cast or
            // a read error is thrown here and handled by the catch below.
            color = ((Texture2D) texture.mainTexture).GetPixelBilinear(x, y);
        } catch (Exception ex) {
            // Any failure while reading the texture is logged and treated as a miss, so the caller
            // never receives an exception from this step.
            PortDebug.LogError("Unable to read texture: " + ex);
            return false;
        }

		// True means the sampled pixel is visible enough to count as a hit, using the shared alpha
		// cut-off.
		return (color.a > kTestAlphaMinAlpha);
    }

    /// <summary>
    /// Screen-space entry point for sprites; as with the texture version it relies on
    /// UICamera.currentCamera being set and passes the projected point to the world-space overload.
    /// </summary>
    public static bool TestAlpha(this UISprite sprite, Vector2 screenPosition) {
        var worldPosition = UICamera.currentCamera.ScreenToWorldPoint(screenPosition);

        return sprite.TestAlpha(worldPosition);
    }

    /// <summary>
    /// Get the alpha on the part of the UISprite that contains the world position.
    /// </summary>
    /// <param name="sprite">Sprite to test.</param>
    /// <param name="worldPosition">Alpha world position.</param>
    /// <returns>True for non-alpha.</returns>
    public static bool TestAlpha(this UISprite sprite, Vector3 worldPosition) {
        // World-space box of the sprite widget, which spans the sprite's full drawn size, padding
        // included.
        var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(sprite.transform, false);

        // get atlas sprite pixels
        var spriteData = sprite.GetAtlasSprite();
        // Pixel rectangle of the sprite inside its atlas, built from the atlas sprite data; it is
        // used both for the padding ratios and for the UV rect below.
        var spriteRect = new Rect(spriteData.x, spriteData.y, spriteData.width, spriteData.height);
        
        // calculate the sprites padded area as a percentage
        float topPadding = spriteData.paddingTop/spriteRect.height;
        // Each padding is expressed as a fraction of the trimmed sprite size so it can be scaled
        // to world units. Example: paddingBottom 8 on a sprite 80 pixels tall gives 0.1.
        float bottomPadding = spriteData.paddingBottom/spriteRect.height;
        float leftPadding = spriteData.paddingLeft/spriteRect.width;
        // Horizontal paddings use the width instead. Example: paddingLeft 8 and paddingRight 16 on
        // an 80-pixel-wide sprite give 0.1 and 0.2.
        float rightPadding = spriteData.paddingRight/spriteRect.width;

        // calculate the padded world bounds
        var min = bounds.min;
        // Moves the lower-left corner inward by the padding. Continuing the example with a box 200
        // wide, min x moves right by 200 * 0.1 = 20 units.
        min.x += bounds.size.x*leftPadding;
        min.y += bounds.size.y*bottomPadding;
        // Depth is widened by one unit on each side so the flattened test point below always falls
        // within z.
        min.z--;

        // Upper-right corner moves inward by the right and top padding, the same way the
        // lower-left corner does, so the box covers only the pixels present in the atlas.
        var max = bounds.max;
        max.x -= bounds.size.x*rightPadding;
        max.y -= bounds.size.y*topPadding;
        max.z++;

        // Min is assigned before max; each setter keeps the other corner, so after both
        // assignments the box holds exactly the two adjusted corners.
        bounds.min = min;
        bounds.max = max;

        // Depth is ignored again: the test point takes the padded box's center z so only x and y
        // matter.
        worldPosition.z = bounds.center.z;

        // Points in the transparent padding or outside the sprite are misses without reading the
        // atlas.
        if (!bounds.Contains(worldPosition)) {
            return false;
        }

        // Sliced, tiled or filled sprites only log a warning; the sampling below still treats the
        // sprite as one simple quad.
        if (sprite.type != UIBasicSprite.Type.Simple) {
            PortDebug.LogWarning("TestAlpha does not currently support sprites of type \"" + sprite.type + "\".");
        }

        // The atlas texture is cast to Texture2D so its pixels can be sampled.
        var texture = (Texture2D) sprite.atlas.texture;
        float w = texture.width;
        // Atlas pixel coordinates count y from the top, while UV y counts from the bottom, so the
        // rect built next flips it. Example: atlas 512 x 512, sprite rect (0, 0, 128, 64) gives UV
        // x 0, y 1 - 64/512 = 0.875, width 0.25, height 0.125.
        float h = texture.height;

        // convert to UV points
        var uvRect = new Rect(spriteRect.x/w, 1f - (spriteRect.y + spriteRect.height)/h, spriteRect.width/w,
                              spriteRect.height/h);

        // convert world position to a percentage
        float x = (worldPosition.x - bounds.min.x)/bounds.size.x;
        // Same bottom-based normalization as the texture test, now against the padded box, so 0
        // and 1 match the trimmed sprite's edges.
        float y = 1f - (bounds.max.y - worldPosition.y)/bounds.size.y;

        // adapt to the "visible" portion of the sprite
        x = uvRect.xMin + x*uvRect.width;
        // Fractions are mapped into the sprite's UV rect inside the atlas. In the example above, x
        // = 0.5 and y = 0.5 give u = 0.125 and v = 0.875 + 0.5 * 0.125 = 0.9375.
        y = uvRect.yMin + y*uvRect.height;

        Color color;
        try {
            // Bilinear sampling blends the four nearest atlas pixels, so a point near an edge can
            // read an alpha between neighbouring values.
            color = texture.GetPixelBilinear(x, y);
        } catch (Exception ex) {
            // Read failures are logged and reported as a miss, as in the texture version.
            PortDebug.LogError("Unable to read atlas texture: " + ex);
            return false;
        }

        // Hit when the blended alpha exceeds the shared cut-off.
        return (color.a > kTestAlphaMinAlpha);
    }
    #endregion

    #region Color

    /// <summary>
    /// Returns the hexadecimal representation of a color.
    /// The conversion truncates the alpha value of the color.
    /// 
    /// In the returned hex value:
    ///     First two letters are red value.
    ///     Second two letters are green value.
    ///     Third two letters are blue value.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>The hex value.</returns>
    public static string ToHexString(this Color color) {
        // Converting to Color32 turns each channel into a byte before formatting, which is where
        // alpha is dropped along with the float precision.
        return ((Color32) color).ToHexString();
    }

    /// <inheritdoc cref="ToHexString(Color)"/>
    public static string ToHexString(this Color32 color) {
        // Each byte becomes two uppercase hex digits, red then green then blue, with no leading
        // "#". Example: Color32(255, 16, 0, any) gives "FF1000".
        return color.r.ToString("X2")
               + color.g.ToString("X2")
               + color.b.ToString("X2");
    }
    #endregion

    #region NGUIText

    /// <summary>
    /// Wraps localized text to a pixel width using a label's font settings. It returns a new
    /// unlocalized string holding the wrapped text, or the original text when no wrapping was
    /// reported.
    /// </summary>
    public static ILocString WrapTextForLabel(this ILocString text, UILabel label, int width) {
        if (label == null) {
            // Without a label there are no font settings to measure with, so the text is handed
            // back untouched.
            return text;
        }

        // Loads the label's font and layout settings into NGUIText's static state, which the width
        // and height overrides below then partly replace; this must come first or those overrides
        // would be overwritten.
        label.UpdateNGUIText();

        // Both rectangle and region widths are set to the requested width, so line breaks depend
        // on this value rather than on the label's own width.
        NGUIText.rectWidth = width;
        NGUIText.regionWidth = width;

        // A very large height means wrapping is never cut short by running out of vertical space;
        // only the width limits each line.
        NGUIText.rectHeight = 10000000;
        NGUIText.regionHeight = 10000000;

        string wrappedText;
        // The text is localized first, then wrapped; the localized form is what gets measured.
        var wasWrapped = NGUIText.WrapText(text.GetLocalizedText(), out wrappedText, false);

        // The wrapped result is plain text with line breaks already in place, so it is wrapped in
        // NotLocalizedString rather than being localized again.
        return wasWrapped ? new NotLocalizedString(wrappedText) : text;
    }
    #endregion

    #endregion

    #region TimeSpan

    /// <summary>
    /// Builds a human-readable duration from the span's Days, Hours, Minutes and Seconds
    /// components, listing only components greater than zero. Full mode joins spelled-out parts
    /// with commas; Abbreviated mode joins short forms with spaces and never shows seconds. Any
    /// other formatting value throws ArgumentOutOfRangeException.
    /// </summary>
    public static ILocString ToFormattedString(this TimeSpan timeSpan, TimeSpanFormatting formatting) {
        // Component properties, not totals: Hours is 0 to 23 and Minutes and Seconds are 0 to 59
        // for positive spans. Only components strictly above zero are shown, so a zero component
        // is skipped and the parts around it are joined directly.
        bool hasDays = timeSpan.Days > 0;
        bool hasHours = timeSpan.Hours > 0;
        bool hasMinutes = timeSpan.Minutes > 0;
        bool hasSeconds = timeSpan.Seconds > 0;

        // Abbreviated spans with no positive day, hour or minute component, such as 45 seconds or
        // zero, return a fixed "< 1m" string instead of an empty one, since seconds are never
        // shown in that mode.
        if (!hasDays && !hasHours && !hasMinutes && formatting == TimeSpanFormatting.Abbreviated) {
            return new LocString(
                new LocId("3b9fd89a"), "< 1m",
                "less than one minute"
            );
        }

        // Spelled-out templates; each takes the component count as {0} and chooses a singular or
        // plural word through its {?/…/…/} part.
        LocString day = new LocString(
                                      new LocId("7b2a6944"), "{0} {?/day/days/}",
                                      "time/date formatting days"
                                     );
        LocString hour = new LocString(
                                       new LocId("d19fa338"), "{0} {?/hour/hours/}",
                                       "time/date formatting hours"
                                      );
        LocString minute = new LocString(
                                         new LocId("f3b36255"), "{0} {?/minute/minutes/}",
                                         "time/date formatting minutes"
                                        );
        LocString second = new LocString(
                                         new LocId("33b763d0"), "{0} {?/second/seconds/}",
                                         "time/date formatting seconds"
                                        );

        // Abbreviated templates put the unit letter straight after the number; there is no seconds
        // template because the abbreviated mode never shows seconds.
        LocString abbrDay = new LocString(
                                          new LocId("0e43fb13"), "{0}{?/d/d/}",
                                          "time/date formatting abbreviated days"
                                         );
        LocString abbrHour = new LocString(
                                           new LocId("656c98d8"), "{0}{?/h/h/}",
                                           "time/date formatting abbreviated hours"
                                          );
        LocString abbrMinute = new LocString(
                                             new LocId("3baf4ceb"), "{0}{?/m/m/}",
                                             "time/date formatting abbreviated minutes"
                                            );

        // Four formatted parts and three joining templates are filled in by the chosen mode, then
        // the ladder below decides which parts to join.
        FormattedLocString d, h, m, s;
        NotLocalizedString fourSet, threeSet, twoSet;

        switch (formatting) {
            // Abbreviated mode formats days, hours and minutes with the short templates.
            case TimeSpanFormatting.Abbreviated: {
                d = FormattedLocString.Format(abbrDay, timeSpan.Days);
                h = FormattedLocString.Format(abbrHour, timeSpan.Hours);
                m = FormattedLocString.Format(abbrMinute, timeSpan.Minutes);
                // s only needs a value to satisfy definite assignment; since hasSeconds is cleared
                // below, no branch that returns s can be reached in this mode after the early "<
                // 1m" return.
                s = m;

                // Abbreviated parts are joined by single spaces, for example "1d 5m".
                fourSet = new NotLocalizedString("{0} {1} {2} {3}");
                threeSet = new NotLocalizedString("{0} {1} {2}");
                twoSet = new NotLocalizedString("{0} {1}");

                // seconds are not needed for abbreviated mode
                hasSeconds = false;
                break;
            }
            // Full mode formats all four components with the spelled-out templates.
            case TimeSpanFormatting.Full: {
                d = FormattedLocString.Format(day, timeSpan.Days);
                h = FormattedLocString.Format(hour, timeSpan.Hours);
                m = FormattedLocString.Format(minute, timeSpan.Minutes);
                s = FormattedLocString.Format(second, timeSpan.Seconds);

                // Full parts are joined with a comma and space.
                fourSet = new NotLocalizedString("{0}, {1}, {2}, {3}");
                threeSet = new NotLocalizedString("{0}, {1}, {2}");
                twoSet = new NotLocalizedString("{0}, {1}");
                break;
            }
            // Any value other than Abbreviated or Full is rejected here, after the early check,
            // which only applies to Abbreviated.
            default:
                throw new ArgumentOutOfRangeException("formatting");
        }

        // The nested checks pick the template by how many components are present and pass them in
        // day, hour, minute, second order. Example: 1 day, 0 hours, 5 minutes, 30 seconds in Full
        // mode takes the branch with no hours and uses the three-part set with d, m and s.
        if (hasDays) {
            if (hasHours) {
                if (hasMinutes) {
                    // All four components present: only reachable in Full mode because Abbreviated
                    // mode has cleared hasSeconds.
                    if (hasSeconds) return FormattedLocString.Format(fourSet, d, h, m, s);
                    return FormattedLocString.Format(threeSet, d, h, m);
                }
                if (hasSeconds) return FormattedLocString.Format(threeSet, d, h, s);
                // Days and hours only, joined by the two-part set.
                return FormattedLocString.Format(twoSet, d, h);
            }

            if (hasMinutes) {
                if (hasSeconds) return FormattedLocString.Format(threeSet, d, m, s);
                return FormattedLocString.Format(twoSet, d, m);
            }

            if (hasSeconds) return FormattedLocString.Format(twoSet, d, s);

            // Days alone are returned as the single formatted part, with no joining template.
            return d;
        }

        // No days: the same pattern repeats starting from hours. Example: 2 hours, 0 minutes, 15
        // seconds in Full mode picks the two-part set with h and s.
        if (hasHours) {
            if (hasMinutes) {
                if (hasSeconds) return FormattedLocString.Format(threeSet, h, m, s);
                return FormattedLocString.Format(twoSet, h, m);
            }

            if (hasSeconds) return FormattedLocString.Format(twoSet, h, s);

            return h;
        }

        // Only minutes and seconds remain possible here. In Abbreviated mode reaching this branch
        // means minutes are positive, so it returns m alone.
        if (hasMinutes) {
            if (hasSeconds) return FormattedLocString.Format(twoSet, m, s);
            return m;
        }

        // Reached only in Full mode when days, hours and minutes are all not positive, so zero
        // yields the seconds part built from 0. A negative span such as minus 90 seconds also
        // lands here, because its components are negative; the seconds part then carries -30.
        return s;
    }
    #endregion

    #region Numbers

    /// <summary>
    /// Integer display with culture group separators and no decimals, as plain unlocalized text.
    /// </summary>
    public static NotLocalizedString ToFormattedString(this int value) {
        return new NotLocalizedString(value.ToString(kIntegerFormat));
    }

    /// <summary>
    /// Long overload with the same integer format, so values past the int range keep their
    /// separators.
    /// </summary>
    public static NotLocalizedString ToFormattedString(this long value) {
        return new NotLocalizedString(value.ToString(kIntegerFormat));
    }

    /// <summary>
    /// Float display with at most one decimal digit; 0.04f becomes "0" and 2.25f becomes "2.2" or
    /// "2.3" depending on how the float rounds.
    /// </summary>
    public static NotLocalizedString ToFormattedString(this float value) {
        return new NotLocalizedString(value.ToString(kDecimalFormat));
    }

    /// <summary>
    /// The int is converted to float and formatted through the float overload, so every
    /// NumberFormatting mode, including the percent ones, is available for ints.
    /// </summary>
    public static NotLocalizedString ToFormattedString(
        this int value, NumberFormatting formatting, NumberSignOption numberSignOption) {
        return ((float) value).ToFormattedString(formatting, numberSignOption);
    }

    /// <summary>
    /// Formats the magnitude according to the formatting mode, then prepends a sign chosen by the
    /// sign option from the value's own sign. The result is plain unlocalized text; the None mode
    /// returns an empty string and ignores the sign option.
    /// </summary>
    public static NotLocalizedString ToFormattedString(
        this float value, NumberFormatting formatting, NumberSignOption numberSignOption) {
        string sValue;
        // The magnitude is formatted separately from the sign so the sign option alone decides
        // whether "+" or "-" appears.
        float fValue = Mathf.Abs(value);
        switch (formatting) {
            // None returns at once, so no sign is attached even with IncludeAlways.
            case NumberFormatting.None:
                return new NotLocalizedString(string.Empty);

            // Plain float with up to one decimal, for example 1234.5 gives "1,234.5".
            case NumberFormatting.Float:
                sValue = fValue.ToFormattedString();
                break;
            // Scales by 1000 before formatting, so 0.0125 shows as "12.5".
            case NumberFormatting.FloatMultiplyByOneThousand:
                sValue = (fValue*1000f).ToFormattedString();
                break;
            case NumberFormatting.Int:
                // Rounds to the nearest integer, and value is overwritten with the rounded result
                // so the sign logic below sees the rounded number. Example: -0.4 rounds to 0, so
                // IncludeIfNonZero adds no sign and IncludeIfNegative adds none either.
                int iValue = Mathf.RoundToInt(value);
                value = iValue;
                // Mathf.Abs on int.MinValue would overflow because its magnitude has no positive
                // int, so that single value is mapped to int.MaxValue before formatting.
                iValue = (iValue == int.MinValue) ? int.MaxValue : Mathf.Abs(iValue);
                sValue = iValue.ToFormattedString();
                break;
            // Treats the input as a fraction of one, so 0.256 becomes "25.6%".
            case NumberFormatting.PercentZeroToOne:
                sValue = string.Format("{0}%", (fValue*100f).ToFormattedString());
                break;
            // Treats the input as already being a percentage, so 25.6 becomes "25.6%".
            case NumberFormatting.PercentZeroToOneHundred:
                sValue = string.Format("{0}%", fValue.ToFormattedString());
                break;
            // Unknown modes log an error and fall back to the plain float format rather than
            // throwing.
            default:
                PortDebug.LogError("Unrecognized NumberFormatting: " + formatting);
                sValue = fValue.ToFormattedString();
                break;
        }

        string resultSign;
        // Sign rules use value, which for the Int mode has already been rounded.
        switch (numberSignOption) {
            case NumberSignOption.IncludeAlways:
                // Zero gets "+" here because the test is greater-than-or-equal.
                resultSign = (value >= 0f) ? "+" : "-";
                break;
            case NumberSignOption.IncludeIfNonZero:
                // Exactly zero gets no sign; any other value gets "+" or "-".
                if (value == 0f) {
                    resultSign = string.Empty;
                } else {
                    resultSign = (value > 0f) ? "+" : "-";
                }
                break;
            case NumberSignOption.IncludeIfNegative:
                // Only negatives are marked; zero and positives get no prefix.
                resultSign = (value < 0f) ? "-" : string.Empty;
                break;
            // No sign at all, so -5 and 5 print the same.
            case NumberSignOption.ExcludeAlways:
                resultSign = string.Empty;
                break;
            // Unknown sign options log an error and leave the number unsigned.
            default:
                PortDebug.LogErrorFormat("Unrecognized NumberSignOption: {0}", numberSignOption);
                resultSign = string.Empty;
                break;
        }
        // The sign goes directly before the digits, or before the digits of a percentage such as
        // "+25%".
        sValue = resultSign + sValue;

        return new NotLocalizedString(sValue);
    }

    #endregion

    #region KeyCode

    /// <summary>
    /// Maps a key code to a short label. Digits and punctuation return the character itself as
    /// unlocalized text, letters and function keys return the enum name, and named keys return a
    /// localized two- or three-letter string. Anything not listed falls back to a
    /// needs-localization string built from the enum name.
    /// </summary>
    public static ILocString ToAbbreviatedString(this KeyCode keyCode)
    {
        switch (keyCode)
        {
            // None maps to an empty unlocalized string rather than to the enum name.
            case KeyCode.None:
                return new NotLocalizedString(string.Empty);
            // Named keys build a LocString from an id, an English short form and a label naming
            // the key; the ids differ from the ones used for the long names below, so short and
            // long forms are translated separately.
            case KeyCode.Backspace:
                return new LocString(
                                     new LocId("d1884c11"), "Bs",
                                     "abbrev KeyCode.Backspace"
                                    );
            case KeyCode.Tab:
                return new LocString(
                                     new LocId("72541bea"), "Tb",
                                     "abbrev KeyCode.Tab"
                                    );
            // Clear and CapsLock both carry the short form "Cl" but under different ids.
            case KeyCode.Clear:
                return new LocString(
                                     new LocId("f74e378b"), "Cl",
                                     "abbrev KeyCode.Clear"
                                    );
            // Main and keypad Enter share one id and short form.
            case KeyCode.Return:
            case KeyCode.KeypadEnter:
                return new LocString(
                                     new LocId("88117cd7"), "En",
                                     "abbrev KeyCode.Return"
                                    );
            case KeyCode.Pause:
                return new LocString(
                                     new LocId("4155c7d2"), "Ps",
                                     "abbrev KeyCode.Pause"
                                    );
            case KeyCode.Escape:
                return new LocString(
                                     new LocId("0ac55270"), "Es",
                                     "abbrev KeyCode.Escape"
                                    );
            case KeyCode.Space:
                return new LocString(
                                     new LocId("e076c0a7"), "Sp",
                                     "abbrev KeyCode.Space"
                                    );
            case KeyCode.Exclaim:
                return new LocString(
                                     new LocId("9dd252d1"), "Ex",
                                     "abbrev KeyCode.Exclaim"
                                    );
            // Punctuation keys return the literal character as unlocalized text, since a symbol
            // needs no translation.
            case KeyCode.DoubleQuote:
                return new NotLocalizedString("\"");
            case KeyCode.Hash:
                return new NotLocalizedString("#");
            case KeyCode.Dollar:
                return new NotLocalizedString("$");
            case KeyCode.Ampersand:
                return new NotLocalizedString("&");
            case KeyCode.Quote:
                return new NotLocalizedString("'");
            case KeyCode.LeftParen:
                return new NotLocalizedString("(");
            case KeyCode.RightParen:
                return new NotLocalizedString(")");
            // Keypad operator keys share the main keyboard's symbol; unlike the long-name method,
            // the short form makes no keypad distinction.
            case KeyCode.KeypadMultiply:
            case KeyCode.Asterisk:
                return new NotLocalizedString("*");
            case KeyCode.KeypadPlus:
            case KeyCode.Plus:
                return new NotLocalizedString("+");
            case KeyCode.Comma:
                return new NotLocalizedString(",");
            case KeyCode.KeypadMinus:
            case KeyCode.Minus:
                return new NotLocalizedString("-");
            case KeyCode.KeypadPeriod:
            case KeyCode.Period:
                return new NotLocalizedString(".");
            case KeyCode.KeypadDivide:
            case KeyCode.Slash:
                return new NotLocalizedString("/");
            // Keypad and top-row digits collapse to the same digit character.
            case KeyCode.Keypad0:
            case KeyCode.Alpha0:
                return new NotLocalizedString("0");
            case KeyCode.Keypad1:
            case KeyCode.Alpha1:
                return new NotLocalizedString("1");
            case KeyCode.Keypad2:
            case KeyCode.Alpha2:
                return new NotLocalizedString("2");
            case KeyCode.Keypad3:
            case KeyCode.Alpha3:
                return new NotLocalizedString("3");
            case KeyCode.Keypad4:
            case KeyCode.Alpha4:
                return new NotLocalizedString("4");
            case KeyCode.Keypad5:
            case KeyCode.Alpha5:
                return new NotLocalizedString("5");
            case KeyCode.Keypad6:
            case KeyCode.Alpha6:
                return new NotLocalizedString("6");
            case KeyCode.Keypad7:
            case KeyCode.Alpha7:
                return new NotLocalizedString("7");
            case KeyCode.Keypad8:
            case KeyCode.Alpha8:
                return new NotLocalizedString("8");
            case KeyCode.Keypad9:
            case KeyCode.Alpha9:
                return new NotLocalizedString("9");
            case KeyCode.Colon:
                return new NotLocalizedString(":");
            case KeyCode.Semicolon:
                return new NotLocalizedString(";");
            case KeyCode.Less:
                return new NotLocalizedString("<");
            case KeyCode.KeypadEquals:
            case KeyCode.Equals:
                return new NotLocalizedString("=");
            case KeyCode.Greater:
                return new NotLocalizedString(">");
            case KeyCode.Question:
                return new NotLocalizedString("?");
            case KeyCode.At:
                return new NotLocalizedString("@");
            case KeyCode.LeftBracket:
                return new NotLocalizedString("[");
            case KeyCode.Backslash:
                // Backslash is escaped in the C# literal; the resulting string is a single
                // backslash character.
                return new NotLocalizedString("\\");
            case KeyCode.RightBracket:
                return new NotLocalizedString("]");
            case KeyCode.Caret:
                return new NotLocalizedString("^");
            case KeyCode.Underscore:
                return new NotLocalizedString("_");
            case KeyCode.BackQuote:
                return new NotLocalizedString("`");
            // Function keys and letters return their enum name unchanged, for example F12 gives
            // "F12" and A gives "A".
            case KeyCode.F1:
            case KeyCode.F2:
            case KeyCode.F3:
            case KeyCode.F4:
            case KeyCode.F5:
            case KeyCode.F6:
            case KeyCode.F7:
            case KeyCode.F8:
            case KeyCode.F9:
            case KeyCode.F10:
            case KeyCode.F11:
            case KeyCode.F12:
            case KeyCode.F13:
            case KeyCode.F14:
            case KeyCode.F15:
            case KeyCode.A:
            case KeyCode.B:
            case KeyCode.C:
            case KeyCode.D:
            case KeyCode.E:
            case KeyCode.F:
            case KeyCode.G:
            case KeyCode.H:
            case KeyCode.I:
            case KeyCode.J:
            case KeyCode.K:
            case KeyCode.L:
            case KeyCode.M:
            case KeyCode.N:
            case KeyCode.O:
            case KeyCode.P:
            case KeyCode.Q:
            case KeyCode.R:
            case KeyCode.S:
            case KeyCode.T:
            case KeyCode.U:
            case KeyCode.V:
            case KeyCode.W:
            case KeyCode.X:
            case KeyCode.Y:
            case KeyCode.Z:
                return new NotLocalizedString(keyCode.ToString());
            // Editing, navigation, lock and modifier keys below all use localized two-letter
            // forms.
            case KeyCode.Delete:
                return new LocString(
                                     new LocId("07a6cc58"), "Dl",
                                     "abbrev KeyCode.Delete"
                                    );
            case KeyCode.UpArrow:
                return new LocString(
                                     new LocId("82359cfd"), "Up",
                                     "abbrev KeyCode.UpArrow"
                                    );
            case KeyCode.DownArrow:
                return new LocString(
                                     new LocId("5ecaa0a9"), "Dn",
                                     "abbrev KeyCode.DownArrow"
                                    );
            case KeyCode.RightArrow:
                return new LocString(
                                     new LocId("b268708f"), "Rt",
                                     "abbrev KeyCode.RightArrow"
                                    );
            case KeyCode.LeftArrow:
                return new LocString(
                                     new LocId("e3dd9041"), "Lf",
                                     "abbrev KeyCode.LeftArrow"
                                    );
            case KeyCode.Insert:
                return new LocString(
                                     new LocId("fa47806a"), "In",
                                     "abbrev KeyCode.Insert"
                                    );
            case KeyCode.Home:
                return new LocString(
                                     new LocId("3a4cb578"), "Hm",
                                     "abbrev KeyCode.Home"
                                    );
            case KeyCode.End:
                return new LocString(
                                     new LocId("abfbbabe"), "Ed",
                                     "abbrev KeyCode.End"
                                    );
            case KeyCode.PageUp:
                return new LocString(
                                     new LocId("7b4f2c43"), "Pu",
                                     "abbrev KeyCode.PageUp"
                                    );
            case KeyCode.PageDown:
                return new LocString(
                                     new LocId("4fa27706"), "Pd",
                                     "abbrev KeyCode.PageDown"
                                    );
            case KeyCode.Numlock:
                return new LocString(
                                     new LocId("59a5dc7f"), "Nl",
                                     "abbrev KeyCode.Numlock"
                                    );
            case KeyCode.CapsLock:
                return new LocString(
                                     new LocId("a206a46e"), "Cl",
                                     "abbrev KeyCode.CapsLock"
                                    );
            case KeyCode.ScrollLock:
                return new LocString(
                                     new LocId("0133998f"), "Sl",
                                     "abbrev KeyCode.ScrollLock"
                                    );
            case KeyCode.RightShift:
                return new LocString(
                                     new LocId("36e68c0e"), "Rs",
                                     "abbrev KeyCode.RightShift"
                                    );
            case KeyCode.LeftShift:
                return new LocString(
                                     new LocId("18b66d2f"), "Ls",
                                     "abbrev KeyCode.LeftShift"
                                    );
            case KeyCode.RightControl:
                return new LocString(
                                     new LocId("92012793"), "Rc",
                                     "abbrev KeyCode.RightControl"
                                    );
            case KeyCode.LeftControl:
                return new LocString(
                                     new LocId("dd3006a0"), "Lc",
                                     "abbrev KeyCode.LeftControl"
                                    );
            case KeyCode.RightAlt:
                return new LocString(
                                     new LocId("3db7eac2"), "Ra",
                                     "abbrev KeyCode.RightAlt"
                                    );
            case KeyCode.LeftAlt:
                return new LocString(
                                     new LocId("f44b6a71"), "La",
                                     "abbrev KeyCode.LeftAlt"
                                    );
            // RightApple and LeftApple reuse the short forms of RightAlt and LeftAlt under their
            // own ids.
            case KeyCode.RightApple:
                return new LocString(
                                     new LocId("6b29cba8"), "Ra",
                                     "abbrev KeyCode.RightApple"
                                    );
            case KeyCode.LeftApple:
                return new LocString(
                                     new LocId("1fe1bdc7"), "La",
                                     "abbrev KeyCode.LeftApple"
                                    );
            case KeyCode.LeftWindows:
                return new LocString(
                                     new LocId("9caa6930"), "Lw",
                                     "abbrev KeyCode.LeftWindows"
                                    );
            case KeyCode.RightWindows:
                return new LocString(
                                     new LocId("a4326aaf"), "Rw",
                                     "abbrev KeyCode.RightWindows"
                                    );
            case KeyCode.AltGr:
                return new LocString(
                                     new LocId("5e925f36"), "Ag",
                                     "abbrev KeyCode.AltGr"
                                    );
            case KeyCode.Help:
                return new LocString(
                                     new LocId("7b61c776"), "He",
                                     "abbrev KeyCode.Help"
                                    );
            case KeyCode.Print:
                return new LocString(
                                     new LocId("d832fbd1"), "Pr",
                                     "abbrev KeyCode.Print"
                                    );
            case KeyCode.SysReq:
                return new LocString(
                                     new LocId("7c9bec34"), "Sr",
                                     "abbrev KeyCode.SysReq"
                                    );
            case KeyCode.Break:
                return new LocString(
                                     new LocId("e952f4d4"), "Br",
                                     "abbrev KeyCode.Break"
                                    );
            case KeyCode.Menu:
                return new LocString(
                                     new LocId("25cf6231"), "Me",
                                     "abbrev KeyCode.Menu"
                                    );
            // Mouse buttons use "M" plus the button number in the short form.
            case KeyCode.Mouse0:
                return new LocString(
                                     new LocId("67c9743d"), "M0",
                                     "abbrev KeyCode.Mouse0"
                                    );
            case KeyCode.Mouse1:
                return new LocString(
                                     new LocId("312f06b6"), "M1",
                                     "abbrev KeyCode.Mouse1"
                                    );
            case KeyCode.Mouse2:
                return new LocString(
                                     new LocId("7b251fe6"), "M2",
                                     "abbrev KeyCode.Mouse2"
                                    );
            case KeyCode.Mouse3:
                return new LocString(
                                     new LocId("446b92e8"), "M3",
                                     "abbrev KeyCode.Mouse3"
                                    );
            case KeyCode.Mouse4:
                return new LocString(
                                     new LocId("150923d9"), "M4",
                                     "abbrev KeyCode.Mouse4"
                                    );
            case KeyCode.Mouse5:
                return new LocString(
                                     new LocId("c1c80c0a"), "M5",
                                     "abbrev KeyCode.Mouse5"
                                    );
            case KeyCode.Mouse6:
                return new LocString(
                                     new LocId("376d67b1"), "M6",
                                     "abbrev KeyCode.Mouse6"
                                    );
            // The generic joystick button and the same button on joysticks 1 to 4 share one label,
            // so the short form names only the button number, for example "J0".
            case KeyCode.JoystickButton0:
            case KeyCode.Joystick1Button0:
            case KeyCode.Joystick2Button0:
            case KeyCode.Joystick3Button0:
            case KeyCode.Joystick4Button0:
                return new LocString(
                                     new LocId("fc5db16a"), "J0",
                                     "abbrev KeyCode.JoystickButton0"
                                    );
            case KeyCode.JoystickButton1:
            case KeyCode.Joystick1Button1:
            case KeyCode.Joystick2Button1:
            case KeyCode.Joystick3Button1:
            case KeyCode.Joystick4Button1:
                return new LocString(
                                     new LocId("90ec5a73"), "J1",
                                     "abbrev KeyCode.JoystickButton1"
                                    );
            case KeyCode.JoystickButton2:
            case KeyCode.Joystick1Button2:
            case KeyCode.Joystick2Button2:
            case KeyCode.Joystick3Button2:
            case KeyCode.Joystick4Button2:
                return new LocString(
                                     new LocId("336fe697"), "J2",
                                     "abbrev KeyCode.JoystickButton2"
                                    );
            case KeyCode.JoystickButton3:
            case KeyCode.Joystick1Button3:
            case KeyCode.Joystick2Button3:
            case KeyCode.Joystick3Button3:
            case KeyCode.Joystick4Button3:
                return new LocString(
                                     new LocId("e63cd748"), "J3",
                                     "abbrev KeyCode.JoystickButton3"
                                    );
            case KeyCode.JoystickButton4:
            case KeyCode.Joystick1Button4:
            case KeyCode.Joystick2Button4:
            case KeyCode.Joystick3Button4:
            case KeyCode.Joystick4Button4:
                return new LocString(
                                     new LocId("751241c8"), "J4",
                                     "abbrev KeyCode.JoystickButton4"
                                    );
            case KeyCode.JoystickButton5:
            case KeyCode.Joystick1Button5:
            case KeyCode.Joystick2Button5:
            case KeyCode.Joystick3Button5:
            case KeyCode.Joystick4Button5:
                return new LocString(
                                     new LocId("3371e900"), "J5",
                                     "abbrev KeyCode.JoystickButton5"
                                    );
            case KeyCode.JoystickButton6:
            case KeyCode.Joystick1Button6:
            case KeyCode.Joystick2Button6:
            case KeyCode.Joystick3Button6:
            case KeyCode.Joystick4Button6:
                return new LocString(
                                     new LocId("d43656a3"), "J6",
                                     "abbrev KeyCode.JoystickButton6"
                                    );
            case KeyCode.JoystickButton7:
            case KeyCode.Joystick1Button7:
            case KeyCode.Joystick2Button7:
            case KeyCode.Joystick3Button7:
            case KeyCode.Joystick4Button7:
                return new LocString(
                                     new LocId("25878b34"), "J7",
                                     "abbrev KeyCode.JoystickButton7"
                                    );
            case KeyCode.JoystickButton8:
            case KeyCode.Joystick1Button8:
            case KeyCode.Joystick2Button8:
            case KeyCode.Joystick3Button8:
            case KeyCode.Joystick4Button8:
                return new LocString(
                                     new LocId("6f5efba5"), "J8",
                                     "abbrev KeyCode.JoystickButton8"
                                    );
            case KeyCode.JoystickButton9:
            case KeyCode.Joystick1Button9:
            case KeyCode.Joystick2Button9:
            case KeyCode.Joystick3Button9:
            case KeyCode.Joystick4Button9:
                return new LocString(
                                     new LocId("a70eba27"), "J9",
                                     "abbrev KeyCode.JoystickButton9"
                                    );
            // Buttons 10 to 19 follow the same pattern with a three-character form such as "J10".
            case KeyCode.JoystickButton10:
            case KeyCode.Joystick1Button10:
            case KeyCode.Joystick2Button10:
            case KeyCode.Joystick3Button10:
            case KeyCode.Joystick4Button10:
                return new LocString(
                                     new LocId("4840bf5e"), "J10",
                                     "abbrev KeyCode.JoystickButton10"
                                    );
            case KeyCode.JoystickButton11:
            case KeyCode.Joystick1Button11:
            case KeyCode.Joystick2Button11:
            case KeyCode.Joystick3Button11:
            case KeyCode.Joystick4Button11:
                return new LocString(
                                     new LocId("5c32d0e9"), "J11",
                                     "abbrev KeyCode.JoystickButton11"
                                    );
            case KeyCode.JoystickButton12:
            case KeyCode.Joystick1Button12:
            case KeyCode.Joystick2Button12:
            case KeyCode.Joystick3Button12:
            case KeyCode.Joystick4Button12:
                return new LocString(
                                     new LocId("1b5c120a"), "J12",
                                     "abbrev KeyCode.JoystickButton12"
                                    );
            case KeyCode.JoystickButton13:
            case KeyCode.Joystick1Button13:
            case KeyCode.Joystick2Button13:
            case KeyCode.Joystick3Button13:
            case KeyCode.Joystick4Button13:
                return new LocString(
                                     new LocId("d2490a50"), "J13",
                                     "abbrev KeyCode.JoystickButton13"
                                    );
            case KeyCode.JoystickButton14:
            case KeyCode.Joystick1Button14:
            case KeyCode.Joystick2Button14:
            case KeyCode.Joystick3Button14:
            case KeyCode.Joystick4Button14:
                return new LocString(
                                     new LocId("7e934b51"), "J14",
                                     "abbrev KeyCode.JoystickButton14"
                                    );
            case KeyCode.JoystickButton15:
            case KeyCode.Joystick1Button15:
            case KeyCode.Joystick2Button15:
            case KeyCode.Joystick3Button15:
            case KeyCode.Joystick4Button15:
                return new LocString(
                                     new LocId("5887a780"), "J15",
                                     "abbrev KeyCode.JoystickButton15"
                                    );
            case KeyCode.JoystickButton16:
            case KeyCode.Joystick1Button16:
            case KeyCode.Joystick2Button16:
            case KeyCode.Joystick3Button16:
            case KeyCode.Joystick4Button16:
                return new LocString(
                                     new LocId("ba3e42fe"), "J16",
                                     "abbrev KeyCode.JoystickButton16"
                                    );
            case KeyCode.JoystickButton17:
            case KeyCode.Joystick1Button17:
            case KeyCode.Joystick2Button17:
            case KeyCode.Joystick3Button17:
            case KeyCode.Joystick4Button17:
                return new LocString(
                                     new LocId("aacee016"), "J17",
                                     "abbrev KeyCode.JoystickButton17"
                                    );
            case KeyCode.JoystickButton18:
            case KeyCode.Joystick1Button18:
            case KeyCode.Joystick2Button18:
            case KeyCode.Joystick3Button18:
            case KeyCode.Joystick4Button18:
                return new LocString(
                                     new LocId("3dd9662c"), "J18",
                                     "abbrev KeyCode.JoystickButton18"
                                    );
            case KeyCode.JoystickButton19:
            case KeyCode.Joystick1Button19:
            case KeyCode.Joystick2Button19:
            case KeyCode.Joystick3Button19:
            case KeyCode.Joystick4Button19:
                return new LocString(
                                     new LocId("62066c42"), "J19",
                                     "abbrev KeyCode.JoystickButton19"
                                    );
            // Key codes not listed, including buttons on joysticks beyond the fourth, fall back to
            // the enum name wrapped as a needs-localization string with a note marking it as an
            // unrecognized abbreviation.
            default:
                return new NeedsLocalizationString(
                                                   keyCode.ToString(),
                                                   "Unrecognized abbrev KeyCode"
                                                  );
        }
    }

    /// <summary>
    /// Long-name counterpart of the abbreviation method: the same key groups, but named keys use
    /// full words and keypad keys get their own "Keypad" labels. None again yields an empty string,
    /// and unlisted key codes fall back to a needs-localization string built from the enum name.
    /// </summary>
    public static ILocString GetLocalizedString(this KeyCode keyCode) {
        switch (keyCode) {
            // Empty unlocalized string for None, matching the abbreviation method.
            case KeyCode.None:
                return new NotLocalizedString(string.Empty);
            case KeyCode.Backspace:
                return new LocString(
                                     new LocId("f55fc3c8"), "Backspace",
                                     "KeyCode.Backspace"
                                    );
            case KeyCode.Tab:
                return new LocString(
                                     new LocId("08ec378a"), "Tab",
                                     "KeyCode.Tab"
                                    );
            case KeyCode.Clear:
                return new LocString(
                                     new LocId("bb04666d"), "Clear",
                                     "KeyCode.Clear"
                                    );
            // Unlike the short form, keypad Enter and Return have separate entries: "Enter" and
            // "Return" with their own ids, though both carry the label "KeyCode.Return".
            case KeyCode.KeypadEnter:
                return new LocString(
                                     new LocId("0eb53542"), "Enter",
                                     "KeyCode.Return"
                                    );
            case KeyCode.Return:
                return new LocString(
                                     new LocId("694ace48"), "Return",
                                     "KeyCode.Return"
                                    );
            case KeyCode.Pause:
                return new LocString(
                                     new LocId("aa829348"), "Pause",
                                     "KeyCode.Pause"
                                    );
            case KeyCode.Escape:
                return new LocString(
                                     new LocId("bc8cd760"), "Escape",
                                     "KeyCode.Escape"
                                    );
            case KeyCode.Space:
                return new LocString(
                                     new LocId("bfc435f8"), "Space",
                                     "KeyCode.Space"
                                    );
            case KeyCode.Exclaim:
                return new LocString(
                                     new LocId("22f5016d"), "Exclaim",
                                     "KeyCode.Exclaim"
                                    );
            // Symbol keys again return the literal character untranslated.
            case KeyCode.DoubleQuote:
                return new NotLocalizedString("\"");
            case KeyCode.Hash:
                return new NotLocalizedString("#");
            case KeyCode.Dollar:
                return new NotLocalizedString("$");
            case KeyCode.Ampersand:
                return new NotLocalizedString("&");
            case KeyCode.Quote:
                return new NotLocalizedString("'");
            case KeyCode.LeftParen:
                return new NotLocalizedString("(");
            case KeyCode.RightParen:
                return new NotLocalizedString(")");
            // Keypad operators get localized "Keypad" labels, while their main-keyboard twins just
            // below return the bare symbol.
            case KeyCode.KeypadMultiply:
                return new LocString(
                                     new LocId("b9ae8b5d"), "Keypad *",
                                     "KeyCode.KeypadMultiply"
                                    );
            case KeyCode.Asterisk:
                return new NotLocalizedString("*");
            case KeyCode.KeypadPlus:
                return new LocString(
                                     new LocId("6db2a081"), "Keypad +",
                                     "KeyCode.KeypadPlus"
                                    );
            case KeyCode.Plus:
                return new NotLocalizedString("+");
            case KeyCode.Comma:
                return new NotLocalizedString(",");
            case KeyCode.KeypadMinus:
                return new LocString(
                                     new LocId("bf95d173"), "Keypad -",
                                     "KeyCode.KeypadMinus"
                                    );
            case KeyCode.Minus:
                return new NotLocalizedString("-");
            case KeyCode.KeypadPeriod:
                return new LocString(
                                     new LocId("1756a626"), "Keypad .",
                                     "KeyCode.KeypadPeriod"
                                    );
            case KeyCode.Period:
                return new NotLocalizedString(".");
            case KeyCode.KeypadDivide:
                return new LocString(
                                     new LocId("8ee731a5"), "Keypad /",
                                     "KeyCode.KeypadDivide"
                                    );
            case KeyCode.Slash:
                return new NotLocalizedString("/");
            // Each keypad digit is localized as "Keypad" plus the digit, while the matching
            // top-row digit that follows is the bare character.
            case KeyCode.Keypad0:
                return new LocString(
                                     new LocId("fff3461b"), "Keypad 0",
                                     "KeyCode.Keypad0"
                                    );
            case KeyCode.Alpha0:
                return new NotLocalizedString("0");
            case KeyCode.Keypad1:
                return new LocString(
                                     new LocId("20468a26"), "Keypad 1",
                                     "KeyCode.Keypad1"
                                    );
            case KeyCode.Alpha1:
                return new NotLocalizedString("1");
            case KeyCode.Keypad2:
                return new LocString(
                                     new LocId("be301b14"), "Keypad 2",
                                     "KeyCode.Keypad2"
                                    );
            case KeyCode.Alpha2:
                return new NotLocalizedString("2");
            case KeyCode.Keypad3:
                return new LocString(
                                     new LocId("2aaac818"), "Keypad 3",
                                     "KeyCode.Keypad3"
                                    );
            case KeyCode.Alpha3:
                return new NotLocalizedString("3");
            case KeyCode.Keypad4:
                return new LocString(
                                     new LocId("3a8f50f7"), "Keypad 4",
                                     "KeyCode.Keypad4"
                                    );
            case KeyCode.Alpha4:
                return new NotLocalizedString("4");
            case KeyCode.Keypad5:
                return new LocString(
                                     new LocId("ab2bd98f"), "Keypad 5",
                                     "KeyCode.Keypad5"
                                    );
            case KeyCode.Alpha5:
                return new NotLocalizedString("5");
            case KeyCode.Keypad6:
                return new LocString(
                                     new LocId("f7332da8"), "Keypad 6",
                                     "KeyCode.Keypad6"
                                    );
            case KeyCode.Alpha6:
                return new NotLocalizedString("6");
            case KeyCode.Keypad7:
                return new LocString(
                                     new LocId("d132ad64"), "Keypad 7",
                                     "KeyCode.Keypad7"
                                    );
            case KeyCode.Alpha7:
                return new NotLocalizedString("7");
            case KeyCode.Keypad8:
                return new LocString(
                                     new LocId("fec5c383"), "Keypad 8",
                                     "KeyCode.Keypad8"
                                    );
            case KeyCode.Alpha8:
                return new NotLocalizedString("8");
            case KeyCode.Keypad9:
                return new LocString(
                                     new LocId("4279fe51"), "Keypad 9",
                                     "KeyCode.Keypad9"
                                    );
            case KeyCode.Alpha9:
                return new NotLocalizedString("9");
            case KeyCode.Colon:
                return new NotLocalizedString(":");
            case KeyCode.Semicolon:
                return new NotLocalizedString(";");
            case KeyCode.Less:
                return new NotLocalizedString("<");
            case KeyCode.KeypadEquals:
                return new LocString(
                                     new LocId("ad17487b"), "Keypad =",
                                     "KeyCode.KeypadEquals"
                                    );
            case KeyCode.Equals:
                return new NotLocalizedString("=");
            case KeyCode.Greater:
                return new NotLocalizedString(">");
            case KeyCode.Question:
                return new NotLocalizedString("?");
            case KeyCode.At:
                return new NotLocalizedString("@");
            case KeyCode.LeftBracket:
                return new NotLocalizedString("[");
            case KeyCode.Backslash:
                return new NotLocalizedString("\\");
            case KeyCode.RightBracket:
                return new NotLocalizedString("]");
            case KeyCode.Caret:
                return new NotLocalizedString("^");
            case KeyCode.Underscore:
                return new NotLocalizedString("_");
            case KeyCode.BackQuote:
                return new NotLocalizedString("`");
            // Function keys and letters return the enum name, as in the short form.
            case KeyCode.F1:
            case KeyCode.F2:
            case KeyCode.F3:
            case KeyCode.F4:
            case KeyCode.F5:
            case KeyCode.F6:
            case KeyCode.F7:
            case KeyCode.F8:
            case KeyCode.F9:
            case KeyCode.F10:
            case KeyCode.F11:
            case KeyCode.F12:
            case KeyCode.F13:
            case KeyCode.F14:
            case KeyCode.F15:
            case KeyCode.A:
            case KeyCode.B:
            case KeyCode.C:
            case KeyCode.D:
            case KeyCode.E:
            case KeyCode.F:
            case KeyCode.G:
            case KeyCode.H:
            case KeyCode.I:
            case KeyCode.J:
            case KeyCode.K:
            case KeyCode.L:
            case KeyCode.M:
            case KeyCode.N:
            case KeyCode.O:
            case KeyCode.P:
            case KeyCode.Q:
            case KeyCode.R:
            case KeyCode.S:
            case KeyCode.T:
            case KeyCode.U:
            case KeyCode.V:
            case KeyCode.W:
            case KeyCode.X:
            case KeyCode.Y:
            case KeyCode.Z:
                return new NotLocalizedString(keyCode.ToString());
            // Named keys use full English words, with a separate id per key.
            case KeyCode.Delete:
                return new LocString(
                                     new LocId("1d446b82"), "Delete",
                                     "KeyCode.Delete"
                                    );
            case KeyCode.UpArrow:
                return new LocString(
                                     new LocId("0b88d041"), "Up Arrow",
                                     "KeyCode.UpArrow"
                                    );
            case KeyCode.DownArrow:
                return new LocString(
                                     new LocId("940b01ff"), "Down Arrow",
                                     "KeyCode.DownArrow"
                                    );
            case KeyCode.RightArrow:
                return new LocString(
                                     new LocId("3974a99e"), "Right Arrow",
                                     "KeyCode.RightArrow"
                                    );
            case KeyCode.LeftArrow:
                return new LocString(
                                     new LocId("c81f78a6"), "Left Arrow",
                                     "KeyCode.LeftArrow"
                                    );
            case KeyCode.Insert:
                return new LocString(
                                     new LocId("2e8faead"), "Insert",
                                     "KeyCode.Insert"
                                    );
            case KeyCode.Home:
                return new LocString(
                                     new LocId("78cf317b"), "Home",
                                     "KeyCode.Home"
                                    );
            case KeyCode.End:
                return new LocString(
                                     new LocId("4e1bc3a5"), "End",
                                     "KeyCode.End"
                                    );
            // PageUp and PageDown keep the enum spelling with no space, unlike the arrow and lock
            // keys.
            case KeyCode.PageUp:
                return new LocString(
                                     new LocId("5b56e39f"), "PageUp",
                                     "KeyCode.PageUp"
                                    );
            case KeyCode.PageDown:
                return new LocString(
                                     new LocId("a4a12a61"), "PageDown",
                                     "KeyCode.PageDown"
                                    );
            case KeyCode.Numlock:
                return new LocString(
                                     new LocId("784b2362"), "Numlock",
                                     "KeyCode.Numlock"
                                    );
            case KeyCode.CapsLock:
                return new LocString(
                                     new LocId("7166a851"), "Caps Lock",
                                     "KeyCode.CapsLock"
                                    );
            case KeyCode.ScrollLock:
                return new LocString(
                                     new LocId("ddee8eb2"), "Scroll Lock",
                                     "KeyCode.ScrollLock"
                                    );
            case KeyCode.RightShift:
                return new LocString(
                                     new LocId("e95ce026"), "Right Shift",
                                     "KeyCode.RightShift"
                                    );
            case KeyCode.LeftShift:
                return new LocString(
                                     new LocId("a47f95a2"), "Left Shift",
                                     "KeyCode.LeftShift"
                                    );
            case KeyCode.RightControl:
                return new LocString(
                                     new LocId("0eced3db"), "Right Ctrl",
                                     "KeyCode.RightControl"
                                    );
            case KeyCode.LeftControl:
                return new LocString(
                                     new LocId("3959479c"), "Left Ctrl",
                                     "KeyCode.LeftControl"
                                    );
            case KeyCode.RightAlt:
                return new LocString(
                                     new LocId("e4f5ae03"), "Right Alt",
                                     "KeyCode.RightAlt"
                                    );
            case KeyCode.LeftAlt:
                return new LocString(
                                     new LocId("93e2b633"), "Left Alt",
                                     "KeyCode.LeftAlt"
                                    );
            case KeyCode.RightApple:
                return new LocString(
                                     new LocId("3b3b2407"), "Right Apple",
                                     "KeyCode.RightApple"
                                    );
            case KeyCode.LeftApple:
                return new LocString(
                                     new LocId("11f7a205"), "Left Apple",
                                     "KeyCode.LeftApple"
                                    );
            case KeyCode.LeftWindows:
                return new LocString(
                                     new LocId("c4a123e7"), "Left Windows",
                                     "KeyCode.LeftWindows"
                                    );
            case KeyCode.RightWindows:
                return new LocString(
                                     new LocId("2c9d4dad"), "Right Windows",
                                     "KeyCode.RightWindows"
                                    );
            case KeyCode.AltGr:
                return new LocString(
                                     new LocId("57a9d42a"), "Alt Gr",
                                     "KeyCode.AltGr"
                                    );
            case KeyCode.Help:
                return new LocString(
                                     new LocId("93d09dca"), "Help",
                                     "KeyCode.Help"
                                    );
            case KeyCode.Print:
                return new LocString(
                                     new LocId("1fdc34a2"), "Print",
                                     "KeyCode.Print"
                                    );
            case KeyCode.SysReq:
                return new LocString(
                                     new LocId("e9294463"), "SysReq",
                                     "KeyCode.SysReq"
                                    );
            case KeyCode.Break:
                return new LocString(
                                     new LocId("7445d541"), "Break",
                                     "KeyCode.Break"
                                    );
            case KeyCode.Menu:
                return new LocString(
                                     new LocId("07c412f3"), "Menu",
                                     "KeyCode.Menu"
                                    );
            // The first three mouse buttons get descriptive names: Mouse0 is "Left Mouse", Mouse1
            // "Right Mouse" and Mouse2 "Middle Mouse".
            case KeyCode.Mouse0:
                return new LocString(
                                     new LocId("b6cd4e34"), "Left Mouse",
                                     "KeyCode.Mouse0"
                                    );
            case KeyCode.Mouse1:
                return new LocString(
                                     new LocId("362ec4d1"), "Right Mouse",
                                     "KeyCode.Mouse1"
                                    );
            case KeyCode.Mouse2:
                return new LocString(
                                     new LocId("a564608d"), "Middle Mouse",
                                     "KeyCode.Mouse2"
                                    );
            // Mouse3 to Mouse6 have no descriptive name and keep the enum spelling as their
            // English text.
            case KeyCode.Mouse3:
                return new LocString(
                                     new LocId("2594b57b"), "Mouse3",
                                     "KeyCode.Mouse3"
                                    );
            case KeyCode.Mouse4:
                return new LocString(
                                     new LocId("325b6176"), "Mouse4",
                                     "KeyCode.Mouse4"
                                    );
            case KeyCode.Mouse5:
                return new LocString(
                                     new LocId("4d77745d"), "Mouse5",
                                     "KeyCode.Mouse5"
                                    );
            case KeyCode.Mouse6:
                return new LocString(
                                     new LocId("06563861"), "Mouse6",
                                     "KeyCode.Mouse6"
                                    );
            // As in the short form, the generic joystick button and the same button on joysticks 1
            // to 4 share one localized "Joy" label.
            case KeyCode.JoystickButton0:
            case KeyCode.Joystick1Button0:
            case KeyCode.Joystick2Button0:
            case KeyCode.Joystick3Button0:
            case KeyCode.Joystick4Button0:
                return new LocString(
                                     new LocId("9a49bad4"), "Joy0",
                                     "KeyCode.JoystickButton0"
                                    );
            case KeyCode.JoystickButton1:
            case KeyCode.Joystick1Button1:
            case KeyCode.Joystick2Button1:
            case KeyCode.Joystick3Button1:
            case KeyCode.Joystick4Button1:
                return new LocString(
                                     new LocId("3b60f6b6"), "Joy1",
                                     "KeyCode.JoystickButton1"
                                    );
            case KeyCode.JoystickButton2:
            case KeyCode.Joystick1Button2:
            case KeyCode.Joystick2Button2:
            case KeyCode.Joystick3Button2:
            case KeyCode.Joystick4Button2:
                return new LocString(
                                     new LocId("625f54a5"), "Joy2",
                                     "KeyCode.JoystickButton2"
                                    );
            case KeyCode.JoystickButton3:
            case KeyCode.Joystick1Button3:
            case KeyCode.Joystick2Button3:
            case KeyCode.Joystick3Button3:
            case KeyCode.Joystick4Button3:
                return new LocString(
                                     new LocId("ba90981e"), "Joy3",
                                     "KeyCode.JoystickButton3"
                                    );
            case KeyCode.JoystickButton4:
            case KeyCode.Joystick1Button4:
            case KeyCode.Joystick2Button4:
            case KeyCode.Joystick3Button4:
            case KeyCode.Joystick4Button4:
                return new LocString(
                                     new LocId("13bba85b"), "Joy4",
                                     "KeyCode.JoystickButton4"
                                    );
            case KeyCode.JoystickButton5:
            case KeyCode.Joystick1Button5:
            case KeyCode.Joystick2Button5:
            case KeyCode.Joystick3Button5:
            case KeyCode.Joystick4Button5:
                return new LocString(
                                     new LocId("686a8a2f"), "Joy5",
                                     "KeyCode.JoystickButton5"
                                    );
            case KeyCode.JoystickButton6:
            case KeyCode.Joystick1Button6:
            case KeyCode.Joystick2Button6:
            case KeyCode.Joystick3Button6:
            case KeyCode.Joystick4Button6:
                return new LocString(
                                     new LocId("a10160bd"), "Joy6",
                                     "KeyCode.JoystickButton6"
                                    );
            case KeyCode.JoystickButton7:
            case KeyCode.Joystick1Button7:
            case KeyCode.Joystick2Button7:
            case KeyCode.Joystick3Button7:
            case KeyCode.Joystick4Button7:
                return new LocString(
                                     new LocId("fa7f1219"), "Joy7",
                                     "KeyCode.JoystickButton7"
                                    );
            case KeyCode.JoystickButton8:
            case KeyCode.Joystick1Button8:
            case KeyCode.Joystick2Button8:
            case KeyCode.Joystick3Button8:
            case KeyCode.Joystick4Button8:
                return new LocString(
                                     new LocId("bc39be8b"), "Joy8",
                                     "KeyCode.JoystickButton8"
                                    );
            case KeyCode.JoystickButton9:
            case KeyCode.Joystick1Button9:
            case KeyCode.Joystick2Button9:
            case KeyCode.Joystick3Button9:
            case KeyCode.Joystick4Button9:
                return new LocString(
                                     new LocId("4f5963d4"), "Joy9",
                                     "KeyCode.JoystickButton9"
                                    );
            case KeyCode.JoystickButton10:
            case KeyCode.Joystick1Button10:
            case KeyCode.Joystick2Button10:
            case KeyCode.Joystick3Button10:
            case KeyCode.Joystick4Button10:
                return new LocString(
                                     new LocId("52cc466b"), "Joy10",
                                     "KeyCode.JoystickButton10"
                                    );
            case KeyCode.JoystickButton11:
            case KeyCode.Joystick1Button11:
            case KeyCode.Joystick2Button11:
            case KeyCode.Joystick3Button11:
            case KeyCode.Joystick4Button11:
                return new LocString(
                                     new LocId("af9c3c76"), "Joy11",
                                     "KeyCode.JoystickButton11"
                                    );
            case KeyCode.JoystickButton12:
            case KeyCode.Joystick1Button12:
            case KeyCode.Joystick2Button12:
            case KeyCode.Joystick3Button12:
            case KeyCode.Joystick4Button12:
                return new LocString(
                                     new LocId("dc138e59"), "Joy12",
                                     "KeyCode.JoystickButton12"
                                    );
            case KeyCode.JoystickButton13:
            case KeyCode.Joystick1Button13:
            case KeyCode.Joystick2Button13:
            case KeyCode.Joystick3Button13:
            case KeyCode.Joystick4Button13:
                return new LocString(
                                     new LocId("30d99ab6"), "Joy13",
                                     "KeyCode.JoystickButton13"
                                    );
            case KeyCode.JoystickButton14:
            case KeyCode.Joystick1Button14:
            case KeyCode.Joystick2Button14:
            case KeyCode.Joystick3Button14:
            case KeyCode.Joystick4Button14:
                return new LocString(
                                     new LocId("fe326bcf"), "Joy14",
                                     "KeyCode.JoystickButton14"
                                    );
            case KeyCode.JoystickButton15:
            case KeyCode.Joystick1Button15:
            case KeyCode.Joystick2Button15:
            case KeyCode.Joystick3Button15:
            case KeyCode.Joystick4Button15:
                return new LocString(
                                     new LocId("c0f5c8f6"), "Joy15",
                                     "KeyCode.JoystickButton15"
                                    );
            case KeyCode.JoystickButton16:
            case KeyCode.Joystick1Button16:
            case KeyCode.Joystick2Button16:
            case KeyCode.Joystick3Button16:
            case KeyCode.Joystick4Button16:
                return new LocString(
                                     new LocId("eb072d73"), "Joy16",
                                     "KeyCode.JoystickButton16"
                                    );
            case KeyCode.JoystickButton17:
            case KeyCode.Joystick1Button17:
            case KeyCode.Joystick2Button17:
            case KeyCode.Joystick3Button17:
            case KeyCode.Joystick4Button17:
                return new LocString(
                                     new LocId("f81eb9db"), "Joy17",
                                     "KeyCode.JoystickButton17"
                                    );
            case KeyCode.JoystickButton18:
            case KeyCode.Joystick1Button18:
            case KeyCode.Joystick2Button18:
            case KeyCode.Joystick3Button18:
            case KeyCode.Joystick4Button18:
                return new LocString(
                                     new LocId("3a0988c0"), "Joy18",
                                     "KeyCode.JoystickButton18"
                                    );
            case KeyCode.JoystickButton19:
            case KeyCode.Joystick1Button19:
            case KeyCode.Joystick2Button19:
            case KeyCode.Joystick3Button19:
            case KeyCode.Joystick4Button19:
                return new LocString(
                                     new LocId("dd67972e"), "Joy19",
                                     "KeyCode.JoystickButton19"
                                    );
            // Unlisted key codes fall back to the enum name as a needs-localization string, noted
            // as an unrecognized key code.
            default:
                return new NeedsLocalizationString(
                                                   keyCode.ToString(),
                                                   "Unrecognized KeyCode"
                                                  );
        }
    }
    #endregion
}
