// Stand-in for the NGUI plug-in: TweenAlpha, which fades a panel or widget.
using UnityEngine;

/// <summary>
/// Fades the alpha of the panel or widget on its object from `from` to its target.
/// </summary>
public class TweenAlpha : UITweener {
    public float from = 1f;

    private float mTo = 1f;

    /// <summary>
    /// Fades go's panel or widget from its current alpha to alpha over duration seconds of
    /// frames (at once for 0), reusing go's TweenAlpha or adding one.
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
        var tween = go.GetComponent<TweenAlpha>();
        if (tween == null) {
            tween = go.AddComponent<TweenAlpha>();
        }
        var rect = tween.Target();
        tween.from = rect != null ? rect.alpha : 1f;
        tween.mTo = alpha;
        tween.Play(duration);
        return tween;
    }

    protected override void OnUpdate(float factor) {
        var rect = Target();
        if (rect != null) {
            rect.alpha = from + (mTo - from) * factor;
        }
    }

    /// <summary>The panel on this object, else its widget.</summary>
    private UIRect Target() {
        var panel = GetComponent<UIPanel>();
        if (panel != null) {
            return panel;
        }
        return GetComponent<UIWidget>();
    }
}
