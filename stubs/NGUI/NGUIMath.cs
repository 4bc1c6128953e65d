// Stand-in for the NGUI plug-in: NGUIMath, widget bounds.
using UnityEngine;

public static class NGUIMath {
    /// <summary>
    /// Bounds enclosing every widget on trans and below it, in trans's local space. Widgets on
    /// inactive objects count only with considerInactive. No widgets gives empty bounds at zero.
    /// </summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) {
        return CalculateBounds(trans, considerInactive, trans);
    }

    /// <summary>As CalculateRelativeWidgetBounds, in world space.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans, bool considerInactive) {
        return CalculateBounds(trans, considerInactive, null);
    }

    /// <summary>
    /// Encloses the corners of each widget's width x height rectangle, centred on its transform,
    /// taken to world space and then into the space of relativeTo (world space when null).
    /// </summary>
    private static Bounds CalculateBounds(Transform trans, bool considerInactive, Transform relativeTo) {
        var bounds = new Bounds(Vector3.zero, Vector3.zero);
        bool first = true;
        foreach (var widget in trans.gameObject.GetComponentsInChildren<UIWidget>(considerInactive)) {
            float x = widget.width * 0.5f;
            float y = widget.height * 0.5f;
            for (int corner = 0; corner < 4; corner++) {
                var local = new Vector3(corner < 2 ? -x : x, corner % 2 == 0 ? -y : y, 0f);
                var point = widget.transform.TransformPoint(local);
                if (relativeTo != null) {
                    point = relativeTo.InverseTransformPoint(point);
                }
                if (first) {
                    bounds = new Bounds(point, Vector3.zero);
                    first = false;
                } else {
                    bounds.Encapsulate(point);
                }
            }
        }
        return bounds;
    }
}
