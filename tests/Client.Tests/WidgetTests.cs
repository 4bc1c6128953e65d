/*
 * Tests for UI widget code running under an engine host: toggle controllers, localised labels and
 * textures, the build label, rect anchoring, and extension helpers for panels, colliders, layout,
 * screen bounds, alpha hit tests, colour hex strings and text wrapping. Make creates test objects
 * and records only root objects in a shared list, which Dispose destroys after each test.
 * Components keep their settings in non-public fields, so Set fills those fields by reflection
 * before the object is activated. SwapLanguage replaces the language singleton inside try/finally
 * so that later tests see the previous instance. Tests call EngineHost.Step wherever a frame must
 * pass before they check the result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 18-20: toggles, localised label and texture, build label, anchors and UIExtensions widget helpers.</summary>
public class WidgetTests : IDisposable
{
    /// <summary>
    /// DeclaredOnly makes GetField see only fields declared on the exact type it is asked about, so
    /// Set walks up the BaseType chain itself to reach private fields declared on base classes.
    /// </summary>
    private const BindingFlags kAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    /// <summary>
    /// Holds only parentless objects; children are destroyed along with their root, so an object
    /// that is later unparented must be added here by hand.
    /// </summary>
    private readonly List<GameObject> scene = new List<GameObject>();

    public void Dispose()
    {
        foreach (var go in scene) {
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// Passing active false lets a test set fields by reflection before OnEnable or Start can read
    /// them. A child created active under an inactive parent is activeSelf but not yet active in
    /// the hierarchy.
    /// </summary>
    private GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        if (parent != null) {
            go.transform.SetParent(parent.transform);
        } else {
            scene.Add(go);
        }
        return go;
    }

    /// <summary>
    /// Checks the runtime type first, then each base type, and sets the first field it finds with
    /// the given name. It returns the target so calls can be chained, as at 108. It throws
    /// MissingFieldException when no type in the chain declares the field, so a renamed field fails
    /// the test instead of being skipped.
    /// </summary>
    private static T Set<T>(T target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType) {
            var f = t.GetField(field, kAll);
            if (f != null) {
                f.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(field);
    }

    /// <summary>
    /// Builds a toggle entry of type T whose m_objectToToggle is the given target, which may be
    /// null.
    /// </summary>
    private static T Toggle<T>(UnityEngine.Object target) where T : new()
    {
        return Set(new T(), "m_objectToToggle", target);
    }

    /// <summary>
    /// Any array left out is stored as an empty array, not null, so each test sets only the toggle
    /// kinds it checks.
    /// </summary>
    private static ToggleController Controller(GameObject go, ToggleController.ToggleState initial,
        ToggleController.ActiveStateToggle[] active = null, ToggleController.ColorToggle[] colors = null,
        ToggleController.ColliderToggle[] colliders = null, ToggleController.ParentTransformToggle[] parents = null,
        ToggleController[] subs = null)
    {
        var c = go.AddComponent<ToggleController>();
        Set(c, "m_initialState", initial);
        Set(c, "m_activeStateToggles", active ?? new ToggleController.ActiveStateToggle[0]);
        Set(c, "m_colorToggles", colors ?? new ToggleController.ColorToggle[0]);
        Set(c, "m_colliderToggles", colliders ?? new ToggleController.ColliderToggle[0]);
        Set(c, "m_parentTransformToggles", parents ?? new ToggleController.ParentTransformToggle[0]);
        Set(c, "m_subToggleControllers", subs ?? new ToggleController[0]);
        return c;
    }

    /// <summary>
    /// Returns the instance it replaced so that the caller's finally block can put it back.
    /// </summary>
    private static LanguageManager SwapLanguage(LanguageManager manager)
    {
        var field = typeof(LanguageManager).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);
        var old = (LanguageManager)field.GetValue(null);
        field.SetValue(null, manager);
        return old;
    }

    /// <summary>
    /// Collects only Error-level messages logged while the action runs. The handler is removed in
    /// finally, so an exception from the action still propagates without leaving the handler
    /// attached.
    /// </summary>
    private static List<string> Errors(Action action)
    {
        var errors = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += log;
        try {
            action();
        } finally {
            Application.logMessageReceived -= log;
        }
        return errors;
    }

    /// <summary>
    /// The height is alphas.Length / width, so the alpha count should be a multiple of width;
    /// Texture(4, 0.1f, 0.1f, 1f, 1f) gives a 4x1 texture. Every pixel is white, with the given
    /// alpha.
    /// </summary>
    private static Texture2D Texture(int width, params float[] alphas)
    {
        var pixels = Array.ConvertAll(alphas, a => new Color(1f, 1f, 1f, a));
        return (Texture2D)Activator.CreateInstance(typeof(Texture2D), BindingFlags.Instance | BindingFlags.NonPublic, null,
            new object[] { width, alphas.Length / width, pixels }, null);
    }

    // Job 18

    [Fact]
    public void ToggleControllerDrivesItsObjectsAndSubControllers()
    {
        // The root starts inactive so that every toggle and the sub-controller are fully
        // configured before the controller wakes.
        var root = Make("toggles", null, false);
        var shown = Make("shown", root, false);
        var widget = Make("widget", root).AddComponent<UIWidget>();
        var collider = Make("collider", root).AddComponent<BoxCollider>();
        var item = Make("item", root);
        var onParent = Make("on", root);
        var offParent = Make("off", root);
        var subTarget = Make("sub target", root, false);
        var parentsToggle = Toggle<ToggleController.ParentTransformToggle>(item.transform);
        // Sets both parents by chaining Set on the same entry.
        Set(Set(parentsToggle, "m_parentWhenOn", onParent.transform), "m_parentWhenOff", offParent.transform);
        var controller = Controller(root, ToggleController.ToggleState.ON,
            new[] { Toggle<ToggleController.ActiveStateToggle>(shown) },
            new[] { Toggle<ToggleController.ColorToggle>(widget) },
            new[] { Toggle<ToggleController.ColliderToggle>(collider) },
            new[] { parentsToggle },
            new[] { Controller(Make("sub", root), ToggleController.ToggleState.OFF,
                new[] { Toggle<ToggleController.ActiveStateToggle>(subTarget) }) });
        // The final assert expects two notifications: one when the initial ON state is applied
        // after activation and a step, and one for Toggle(false).
        int changed = 0;
        controller.Changed += () => changed++;
        root.SetActive(true);
        EngineHost.Step(0.1f);

        Assert.True(shown.activeSelf);
        // The test expects white for the ON state and gray for OFF on the colour-toggled widget.
        Assert.Equal(Color.white, widget.color);
        Assert.True(collider.enabled);
        Assert.Same(onParent.transform, item.transform.parent);
        Assert.True(subTarget.activeSelf);

        controller.Toggle(false);
        Assert.Equal(ToggleController.ToggleState.OFF, controller.State);
        Assert.False(shown.activeSelf);
        Assert.Equal(Color.gray, widget.color);
        Assert.False(collider.enabled);
        Assert.Same(offParent.transform, item.transform.parent);
        Assert.False(subTarget.activeSelf);
        Assert.Equal(2, changed);
    }

    [Fact]
    public void StateSetBeforeStartWinsAndUnchangedStateIsQuiet()
    {
        var root = Make("toggles", null, false);
        var controller = Controller(root, ToggleController.ToggleState.ON);
        int changed = 0;
        controller.Changed += () => changed++;
        root.SetActive(true);
        // Both calls come before the first Step, so the state set here must override the
        // configured ON state at start. The repeated Toggle(false) must not raise Changed a second
        // time.
        controller.Toggle(false);
        controller.Toggle(false);
        EngineHost.Step(0.1f);
        Assert.Equal(ToggleController.ToggleState.OFF, controller.State);
        Assert.Equal(1, changed);
    }

    [Fact]
    public void InvertedActiveToggleNullParentAndMissingTargetsAreHandled()
    {
        var root = Make("toggles", null, false);
        var inverted = Make("inverted", root);
        var item = Make("item", root);
        var onParent = Make("on", root);
        // Covers edge input: m_ActiveWhenOn false inverts the active toggle, the colour toggle has
        // a null target, there are no collider toggles, the parent toggle has no m_parentWhenOff,
        // and the sub-controller entry is null. None of these may throw.
        var controller = Controller(root, ToggleController.ToggleState.DEFAULT,
            new[] { Set(Toggle<ToggleController.ActiveStateToggle>(inverted), "m_ActiveWhenOn", false) },
            new[] { Toggle<ToggleController.ColorToggle>(null) },
            null,
            new[] { Set(Toggle<ToggleController.ParentTransformToggle>(item.transform), "m_parentWhenOn", onParent.transform) },
            new ToggleController[] { null });
        root.SetActive(true);
        EngineHost.Step(0.1f);
        // With the DEFAULT initial state, the inverted object is expected to stay active after
        // start.
        Assert.True(inverted.activeSelf);

        controller.Toggle(true);
        Assert.False(inverted.activeSelf);
        Assert.Same(onParent.transform, item.transform.parent);
        controller.Toggle(false);
        Assert.True(inverted.activeSelf);
        // With no off-parent set, switching off detaches the item to the scene root. It then no
        // longer belongs to root, which is why it is registered for cleanup below.
        Assert.Null(item.transform.parent);
        scene.Add(item);
    }

    [Fact]
    public void ToggleNotifiesOnlyOnChange()
    {
        var states = new List<ToggleController.ToggleState>();
        // The callback receives ON for true and OFF for false, and only when the value changes, so
        // the second Set(true) adds nothing.
        var toggle = new Toggle(states.Add);
        toggle.Set(true);
        toggle.Set(true);
        toggle.Set(false);
        Assert.Equal(new[] { ToggleController.ToggleState.ON, ToggleController.ToggleState.OFF }, states.ToArray());
    }

    // Job 19

    [Fact]
    public void LocalizedLabelShowsTranslatedText()
    {
        // Uses the test language with its resources loaded; the label and input are expected to
        // receive the same text as soon as the object activates, without a frame step.
        var manager = new LanguageManager(Language.Test, LanguageManager.kDefaultPartner);
        manager.LoadResources();
        var old = SwapLanguage(manager);
        try {
            var go = Make("label", null, false);
            var label = go.AddComponent<UILabel>();
            var input = go.AddComponent<UIInput>();
            var localized = go.AddComponent<LocalizedLabel>();
            Set(localized, "m_label", label);
            Set(localized, "m_input", input);
            Set(localized, "m_text", new SerializedLocString(new LocId("0ac55270"), "Spanish", "", SerializedLocString.Mode.Localized));
            go.SetActive(true);
            Assert.Equal("[ES]", label.text);
            Assert.Equal("[ES]", input.defaultText);
        } finally {
            SwapLanguage(old);
        }
    }

    /// <summary>
    /// Rows: a German request and an extensionless English name are both expected to load the
    /// 4-pixel-wide resource, and a missing file clears the texture and logs exactly one error.
    /// </summary>
    [Theory]
    [InlineData(Language.German, "Placeholder.png", true)]
    [InlineData(Language.English, "Placeholder", true)]
    [InlineData(Language.English, "Missing.png", false)]
    public void LocalizedTextureFallsBackToEnglishOrClears(Language language, string file, bool found)
    {
        var old = SwapLanguage(new LanguageManager(language, LanguageManager.kDefaultPartner));
        try {
            var go = Make("texture", null, false);
            var texture = go.AddComponent<UITexture>();
            // A 1-pixel placeholder, so a width of 4 afterwards shows that the component loaded a
            // different texture.
            texture.mainTexture = Texture(1, 1f);
            Set(Set(go.AddComponent<LocalizedTexture>(), "m_texture", texture), "m_textureFileName", file);
            var errors = Errors(() => go.SetActive(true));
            // -1 stands for a null mainTexture, which is what the missing-file row expects.
            Assert.Equal(found ? 4 : -1, texture.mainTexture != null ? texture.mainTexture.width : -1);
            Assert.Equal(found ? new string[0] : new[] { "LocalizedTexture: Texture(Missing.png) not found." }, errors);
        } finally {
            SwapLanguage(old);
        }
    }

    [Fact]
    public void BuildLabelIsFilledOnStart()
    {
        var label = Make("build").AddComponent<UILabel>();
        label.gameObject.AddComponent<BuildLabelUI>().buildLabel = label;
        // The text is still null after the component is added, so it is filled on Start, which the
        // Step below triggers.
        Assert.Null(label.text);
        EngineHost.Step(0.1f);
        Assert.Equal(BuildLabelUI.LabelText, label.text);
        Assert.Contains(".121.Date.", label.text);
    }

    /// <summary>
    /// Rows: None never moves the rect; OnEnable anchors it at activation; OnStart anchors it only
    /// after the first Step. An x of 5 means the rect was moved to the target's position.
    /// </summary>
    [Theory]
    [InlineData(UIRectController.TimeToUpdate.None, false, false)]
    [InlineData(UIRectController.TimeToUpdate.OnEnable, true, true)]
    [InlineData(UIRectController.TimeToUpdate.OnStart, false, true)]
    public void RectControllerUpdatesAnchorsAtItsChosenMoment(UIRectController.TimeToUpdate when, bool onEnable, bool onStart)
    {
        var target = Make("target");
        target.transform.position = new Vector3(5f, 6f, 0f);
        var go = Make("rects", null, false);
        var rect = Make("rect", go).AddComponent<UIWidget>();
        rect.anchorTarget = target.transform;
        var controller = go.AddComponent<UIRectController>();
        // The null entry in m_rects must be skipped without stopping the real rect from updating.
        Set(Set(controller, "m_update", when), "m_rects", new UIRect[] { null, rect });
        go.SetActive(true);
        Assert.Equal(onEnable ? 5f : 0f, rect.transform.position.x);
        EngineHost.Step(0.1f);
        Assert.Equal(onStart ? 5f : 0f, rect.transform.position.x);
    }

    // Job 20

    [Fact]
    public void ShowUIInChildrenSwitchesInputAtOnceAndFadesPanels()
    {
        var root = Make("ui");
        var panel = Make("panel", root).AddComponent<UIPanel>();
        var button = Make("button", panel.gameObject).AddComponent<BoxCollider>();
        button.gameObject.AddComponent<UIButton>();
        var plain = Make("plain", panel.gameObject).AddComponent<BoxCollider>();

        // A duration of 0 sets panel alpha at once. Colliders are switched whether or not a
        // UIButton sits on the same object.
        root.ShowUIInChildren(false, 0f);
        Assert.Equal(0f, panel.alpha);
        Assert.False(button.enabled);
        Assert.False(plain.enabled);

        // Colliders are re-enabled immediately, while alpha starts at 0 and fades: 0.5 after 0.25
        // of the 0.5-second duration, and 1 once the duration has passed.
        root.ShowUIInChildren(true, 0.5f);
        Assert.True(button.enabled);
        Assert.True(plain.enabled);
        Assert.Equal(0f, panel.alpha);
        EngineHost.Step(0.25f);
        Assert.Equal(0.5f, panel.alpha, 3);
        EngineHost.Step(0.5f);
        Assert.Equal(1f, panel.alpha);
    }

    [Fact]
    public void InactiveChildrenGetCollidersSwitchedButKeepPanelState()
    {
        var root = Make("ui");
        var hidden = Make("hidden", root, false);
        var panel = hidden.AddComponent<UIPanel>();
        var collider = hidden.AddComponent<BoxCollider>();
        Make("widget", hidden).AddComponent<UIWidget>();

        // The child is inactive: its collider is still switched off, but its panel keeps alpha 1,
        // and refreshing does not collect widgets under the inactive panel until it is activated.
        root.ShowUIInChildren(false, -1f);
        root.RefreshPanelsInChildren();
        Assert.False(collider.enabled);
        Assert.Equal(1f, panel.alpha);
        Assert.Empty(panel.widgets);

        hidden.SetActive(true);
        root.RefreshPanelsInChildren();
        Assert.Single(panel.widgets);
    }

    /// <summary>
    /// Tween to 1 over 1 second, checked halfway. With a from value of 0 the result is 0.5; without
    /// one it starts from the current 0.4, so 0.4 + (1 - 0.4) * 0.5 = 0.7.
    /// </summary>
    [Theory]
    [InlineData(true, 0.5f)]
    [InlineData(false, 0.7f)]
    public void TweenPanelsStartFromGivenOrCurrentAlpha(bool giveFrom, float expected)
    {
        var panel = Make("panel").AddComponent<UIPanel>();
        panel.alpha = 0.4f;
        if (giveFrom) {
            panel.TweenPanelsInChildren(1f, 1f, 0f);
        } else {
            panel.TweenPanelsInChildren(1f, 1f);
        }
        EngineHost.Step(0.5f);
        Assert.Equal(expected, panel.alpha, 3);
    }

    /// <summary>
    /// Active children span 0..60 (a: 10 ± 10, b: 40 ± 20), with centre 30, so everything shifts by
    /// -30 and a lands at -20. Counting the inactive c (130 ± 10) widens the span to 0..140, with
    /// centre 70, so a lands at -60. Only x changes, b keeps its 30 offset from a, and the
    /// grandchild's local position stays the same.
    /// </summary>
    [Theory]
    [InlineData(false, -20f)]
    [InlineData(true, -60f)]
    public void CenterChildrenShiftsDirectChildrenHorizontally(bool considerInactive, float expectedX)
    {
        var root = Make("row");
        var a = Make("a", root);
        a.transform.localPosition = new Vector3(10f, 3f, 0f);
        a.AddComponent<UIWidget>().width = 20;
        var b = Make("b", root);
        b.transform.localPosition = new Vector3(40f, 0f, 0f);
        b.AddComponent<UIWidget>().width = 40;
        var grandchild = Make("grandchild", b);
        grandchild.transform.localPosition = new Vector3(1f, 0f, 0f);
        var c = Make("c", root, false);
        c.transform.localPosition = new Vector3(130f, 0f, 0f);
        c.AddComponent<UIWidget>().width = 20;

        root.CenterChildren(considerInactive);
        Assert.Equal(new Vector3(expectedX, 3f, 0f), a.transform.localPosition);
        Assert.Equal(expectedX + 30f, b.transform.localPosition.x);
        Assert.Equal(1f, grandchild.transform.localPosition.x);
    }

    [Fact]
    public void LocalScreenBoundsAreInTheTransformsSpace()
    {
        var camera = Make("camera").AddComponent<Camera>();
        var t = Make("local").transform;
        t.position = new Vector3(1f, 2f, 0f);
        t.localScale = new Vector3(-2f, 2f, 1f);
        // The expected values assume a view half-height of 5 and a 1920x1080 screen.
        float halfWidth = 5f * 1920f / 1080f;

        var bounds = t.GetLocalScreenBounds(camera, false, false);
        // Local x is (world x - 1) / -2. The negative scale mirrors the axis, so the left screen
        // edge becomes max.x. Local y is (world y - 2) / 2, giving -3.5 and 1.5 for -5 and 5.
        Assert.Equal((-halfWidth - 1f) / -2f, bounds.max.x, 3);
        Assert.Equal((halfWidth - 1f) / -2f, bounds.min.x, 3);
        Assert.Equal(-3.5f, bounds.min.y, 3);
        Assert.Equal(1.5f, bounds.max.y, 3);

        Assert.Equal("camera", Assert.Throws<ArgumentNullException>(() => t.GetLocalScreenBounds(null, false, false)).ParamName);
        Object.Destroy(t.gameObject);
        // After destruction, the parameter named in the exception is "transform", not "camera".
        Assert.Equal("transform", Assert.Throws<ArgumentNullException>(() => t.GetLocalScreenBounds(camera, false, false)).ParamName);
    }

    /// <summary>
    /// The widget spans x 100..300, so x 150 maps to u = 0.25. With the full uv rect this gives
    /// pixel 1 (alpha 0.1, a miss). With uv (0.5, width 0.5) it gives u = 0.625, pixel 2 (alpha 1,
    /// a hit). x 350 falls outside the widget. A z of 50 still allows a hit.
    /// </summary>
    [Theory]
    [InlineData(0f, 1f, 150f, false)]
    [InlineData(0.5f, 0.5f, 150f, true)]
    [InlineData(0.5f, 0.5f, 350f, false)]
    public void TextureAlphaTestMapsIntoUvRectWithStrictThreshold(float uvX, float uvWidth, float x, bool hit)
    {
        var texture = Make("texture").AddComponent<UITexture>();
        texture.transform.position = new Vector3(200f, 0f, 0f);
        texture.width = 200;
        texture.mainTexture = Texture(4, 0.1f, 0.1f, 1f, 1f);
        texture.uvRect = new Rect(uvX, 0f, uvWidth, 1f);
        Assert.Equal(hit, texture.TestAlpha(new Vector3(x, 0f, 50f)));
    }

    [Fact]
    public void TextureAlphaTestWithoutReadableTextureLogsAMiss()
    {
        var texture = Make("texture").AddComponent<UITexture>();
        bool hit = true;
        // With no texture assigned, TestAlpha returns false and logs one error instead of
        // throwing.
        var errors = Errors(() => hit = texture.TestAlpha(Vector3.zero));
        Assert.False(hit);
        Assert.Single(errors);
        Assert.StartsWith("Unable to read texture: ", errors[0]);
    }

    /// <summary>
    /// The rows probe points left of and below the sprite's centre; with padding on that side those
    /// points miss, while the centre hits.
    /// </summary>
    [Theory]
    [InlineData(1, 0, -55f, 0f, false)]
    [InlineData(0, 1, 0f, -55f, false)]
    [InlineData(1, 0, -45f, 0f, false)]
    [InlineData(1, 0, 0f, 0f, true)]
    public void SpriteAlphaTestLeavesOutPadding(int paddingLeft, int paddingBottom, float x, float y, bool hit)
    {
        var atlas = Make("atlas").AddComponent<UIAtlas>();
        atlas.texture = Resources.Load<Texture>("Localization/en/Placeholder");
        atlas.spriteList.Add(new UISpriteData {
            name = "icon", width = 4, height = 4, paddingLeft = paddingLeft, paddingBottom = paddingBottom,
        });
        var sprite = Make("sprite").AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = "icon";
        Assert.Equal(hit, sprite.TestAlpha(new Vector3(x, y, 0f)));
    }

    [Fact]
    public void ColorsBecomeSixHexDigits()
    {
        // Components map to 0..255 and print as two uppercase hex digits each, alpha left out: 0.2
        // * 255 = 51 = 0x33. Out-of-range values are clamped, so 2 becomes FF and -1 becomes 00.
        Assert.Equal("FF0033", new Color(1f, 0f, 0.2f).ToHexString());
        Assert.Equal("FF00FF", new Color(2f, -1f, 1f, 0f).ToHexString());
        Assert.Equal("0AFF00", new Color32(10, 255, 0, 7).ToHexString());
    }

    [Fact]
    public void WrapTextForLabelBreaksAtWidthIgnoringLabelHeight()
    {
        var label = Make("label").AddComponent<UILabel>();
        label.height = 16;
        ILocString text = new NotLocalizedString("hello world again");
        // Wraps at width 80 even though a height of 16 would fit only one line. When the label is
        // null, or the width is 4, the same object comes back unchanged.
        Assert.Equal("hello\nworld\nagain", text.WrapTextForLabel(label, 80).LocalizedText);
        Assert.Same(text, text.WrapTextForLabel(null, 80));
        Assert.Same(text, text.WrapTextForLabel(label, 4));
    }
}
