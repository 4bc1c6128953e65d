// Stand-in for the NGUI plug-in: NGUITools, object helpers.
using UnityEngine;

public static class NGUITools {
    /// <summary>Activates or deactivates go.</summary>
    public static void SetActive(GameObject go, bool state) {
        go.SetActive(state);
    }

    /// <summary>Sets go's own active state when it differs.</summary>
    public static void SetActiveSelf(GameObject go, bool state) {
        if (go.activeSelf != state) {
            go.SetActive(state);
        }
    }
}
