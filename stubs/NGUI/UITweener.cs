// Stand-in for the NGUI plug-in: UITweener, the base of tweens.
using UnityEngine;

/// <summary>
/// A tween: each frame it advances by Time.deltaTime and samples its value at elapsed / duration,
/// then disables itself once it reaches the end.
/// </summary>
public abstract class UITweener : MonoBehaviour {
    private float mDuration;
    private float mElapsed;

    /// <summary>Starts the tween over again; a duration of 0 or less jumps to the end at once.</summary>
    protected void Play(float duration) {
        mDuration = duration;
        mElapsed = 0f;
        enabled = duration > 0f;
        if (!enabled) {
            OnUpdate(1f);
        }
    }

    private void Update() {
        mElapsed += Time.deltaTime;
        float factor = mElapsed >= mDuration ? 1f : mElapsed / mDuration;
        OnUpdate(factor);
        if (factor >= 1f) {
            enabled = false;
        }
    }

    /// <summary>Writes the tweened value at factor (0 = start, 1 = end).</summary>
    protected abstract void OnUpdate(float factor);
}
