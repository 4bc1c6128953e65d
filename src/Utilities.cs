using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;


using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// Stores utility methods that might be able to be used from multiple types of scripts. Keeps code clean rather than
/// writting out the same function over and over in ever script, instead this is a central location where us (the programmers)
/// can update functions to fit our needs in one place.
/// </summary>
public static class Utilities
{
    // Number of units for a test (used in IsInside so that we can determine if a collider is really inside or outside of another collider,
    // since often times a small part of an object may not retun as being inside/outside.
    private const float kTestLength = 100.0f;   // Length of ray to send in for a collision test
    private const float kTestBufferLength = 0.5f;   // We want to fire the test ray kTestLength away from the target, so when testing if a point (9.0f, 0.0f, 9.0f) is inside of a collider we actually test a ray starting at (9.0f, 0.0f, 9.0f) + normalized(Vector3(9.0f, 9.0f, 9.0f) - center) * (kTestLength - kTestBufferLength)      [In this example center == Vector3(9.0f, 9.0f, 9.0f)]
    private const float kEdgeThreshold = 0.95f; // We want boundary points to be found within the collider, so when we test the four vertical edge((in local space) front-left top, front-left bottom...[imagine when you look at a box from the front]), we decrease them by a small amount so that that sample is actually found to be within the collider

    /// <summary>
    /// There are 63 symbols, and a character's position is its digit value. So 63 is the largest
    /// radix the converters accept, and editing or reordering this string changes the meaning of
    /// every ID already produced.
    /// </summary>
    private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_";

    #region Extensions

    /// <summary>
    /// The cast to object makes this a plain reference test. A destroyed Unity object, which
    /// Unity's == reports as null, does not count as null here, and a non-nullable value type never
    /// runs work.
    /// </summary>
    public static void WhenNull<T>(this T item, System.Action work)
    {
        if ((object)item == null)
        {
            work();
        }
    }

    /// <summary>
    /// This uses the same reference test as WhenNull. The item comes back unchanged so calls can be
    /// chained, and for null the work is skipped.
    /// </summary>
    public static T Use<T>(this T item, System.Action<T> work)
    {
        if ((object)item != null)
        {
            work(item);
        }

        return item;
    }

    /// <summary>
    /// Half precision steps by 0.5 between 512 and 1024, so 1000.2 comes back as 1000. Magnitudes
    /// above 65504 do not survive the round trip.
    /// </summary>
    public static HalfVector3 ToHalfVector3(this Vector3 vector)
    {
        return new HalfVector3(vector);
    }

    public static Vector3 ToFullVector3(this HalfVector3 vector)
    {
        return new Vector3(Mathf.HalfToFloat(vector.x), Mathf.HalfToFloat(vector.y), Mathf.HalfToFloat(vector.z));
    }

    /// <summary>
    /// This returns the bit pattern, not a numeric value; turn it back with Mathf.HalfToFloat
    /// before doing arithmetic.
    /// </summary>
    public static ushort ToHalfFloat(this float number)
    {
        return Mathf.FloatToHalf(number);
    }

    public static float ToFullFloat(this float number)
    {
        return Mathf.HalfToFloat((ushort)number);
    }

    #endregion

    #region String Conversions
    /// <summary>
    /// Case is ignored, so "fire" matches a member named Fire. Enum.Parse also accepts digits and
    /// comma-separated names, so "5" succeeds even when no member has value 5. Null, empty or
    /// unknown text gives false and default(TEnum).
    /// </summary>
    public static bool TryParse<TEnum>(string value, out TEnum result)
        where TEnum : struct, IConvertible
    {
        try
        {
            result = (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }
        catch
        {
            result = default(TEnum);
            return false;
        }

        return true;
    }
    #endregion

    #region Collections Helpers
    /// <summary>
    /// Each item wins with chance weight / total. Weights 1 and 3 give total 4; a draw of 0 picks
    /// the first item and draws 1 to 3 pick the second. weightKey runs twice per item, so it has to
    /// return the same value both times.
    /// </summary>
    public static T GetRandomItem<T>(IEnumerable<T> itemsEnumerable, Func<T, int> weightKey)
    {
        List<T> ItemsList = itemsEnumerable.ToList();
        int total = ItemsList.Sum(weightKey);

        // Both bounds are int, so the int overload runs: the result is a whole number in [0,
        // total), widened to float only afterwards.
        float randomValue = UnityEngine.Random.Range(0, total);

        int current = 0;
        foreach (T item in ItemsList)
        {
            current += weightKey(item);

            // Strict less-than means an item with weight 0 never moves current past the draw and
            // is never chosen.
            if (randomValue < current)
            {
                return item;
            }
        }

        // This is reached when the list is empty or every weight is zero, since Range(0, 0)
        // returns 0 and 0 < 0 never holds.
        return default(T);
    }
    #endregion

    #region Visibility Helpers

    /// <summary>
    /// This function will set the visibility of all renderers in a given game object and all of its children. 
    /// </summary>
    /// <param name="go">The game object to set visibility for.</param>
    /// <param name="visible">If false renderers will not be visible.</param>
    public static void SetVisibility(this Component comp, bool visible)
    {
        SetVisibility(comp.gameObject, visible);
    }
    /// <summary>
    /// GetComponentsInChildren skips inactive objects here, so inactive children keep their
    /// previous state and show it when activated again.
    /// </summary>
    public static void SetVisibility( this GameObject go, bool visible )
    {
		//get all particle systems on this object and on all of its children
		var pss = go.GetComponentsInChildren<ParticleSystem>();

		//set particle systems enabled state
		for ( int i = 0; i < pss.Length; i++ )
		{
			// Turning emission off stops only new particles. The ones already alive are hidden by
			// the renderer loop below, because ParticleSystemRenderer is itself a Renderer.
			SetParticleEmissionEnabled( pss[i], visible );
		}

        // Get all renderers on this object and all of its children
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();

        // Set each renderers enabled (visible) state
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = visible;
        }
    }

    #endregion

    /// <summary>
    /// This function will find a transform in the tree given its name. The search will occur first on the passed in transform, then
    /// on all of that transforms children.
    /// </summary>
    /// <param name="trans">The transform to start the search on.</param>
    /// <param name="name">The name of the transform we are looking for.</param>
    /// <returns>The transform if found, otherwise null.</returns>
    public static Transform FindChildByName(this Transform trans, string name)
    {
        // Matching is case-insensitive under the invariant culture. The search is depth-first with
        // a parent before its children, so with duplicate names the match on the earliest branch
        // wins, even over a shallower one on a later branch.
        if (trans == null || string.IsNullOrEmpty(name))
            return null;

        // Test the given transform
        if (string.Compare(trans.name, name, StringComparison.InvariantCultureIgnoreCase) == 0) 
        {
            return trans.transform;
        }

        // If we didn't get a match do down through every child
        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform searchRes = FindChildByName(trans.GetChild(i), name);
            // Unity's bool conversion is false for null and for destroyed objects.
            if (searchRes)
            {
                return searchRes;
            }
        }

        return null;
    }

    /// <summary>
    /// This function will find all transforms within the tree that contain the passed in text in their name. The search will occur 
    /// first on the passed in transform, then on all of that transforms children.
    /// </summary>
    /// <param name="trans">The transform to start the search on.</param>
    /// <param name="text">The name we are looking for withinin transform names (substring).</param>
    /// <param name="results">The list of transforms we found.</param>
    public static void FindChildrenContainingText(this Transform trans, string text, ref List<Transform> results)
    {
        if (trans == null || string.IsNullOrEmpty(text) || results == null)
            return;

        // Only the transform name is lowered, so text must already be lowercase to match anything.
        // Hits are appended to results without clearing it, parent before children.
        if (trans.name.ToLower().Contains(text))
        {
            results.Add(trans);
        }

        for (int i = 0; i < trans.childCount; ++i)
        {
            FindChildrenContainingText(trans.GetChild(i), text, ref results);
        }
    }

    /// <summary>
    /// This function will return the path to the given transform.
    /// </summary>
    /// <param name="current">The transform to get the path for.</param>
    /// <returns>The path to the given transform.</returns>
    public static string GetPath(this Transform current)
    {
        // This recurses up to the root: Trunk under Tree under a root named World gives
        // "/World/Tree/Trunk". The scene name is not part of the path.
        if (current.parent == null)
        {
            return "/" + current.name;
        }

        return current.parent.GetPath() + "/" + current.name;
    }

    /// <summary>
    /// This function will return the transform along with the type of the passed in component to easily identify exactly which component is what.
    /// </summary>
    /// <param name="component"></param>
    /// <returns>The path to the given transform.</returns>
    public static string GetPath(this Component component)
    {
        // GetType prints the namespace-qualified type name, for example
        // "/World/Tree/UnityEngine.BoxCollider".
        return component.transform.GetPath() + "/" + component.GetType();
    }

    /// <summary>
    /// Logs the formatted error followed by the client's build label and the path of the reporting
    /// component, so a report from a player names both.
    /// </summary>
    public static void LogErrorFormatWithClientDetails(this MonoBehaviour behaviour, string format, params object[] args)
    {
        PortDebug.LogErrorFormat("{0}\nBuild={1} Path={2}", string.Format(format, args), BuildLabelUI.LabelText, behaviour.GetPath());
    }

    /// <summary>
    /// Recursively sets the layer in the whole scene to "layer" (except all triggers)
    /// </summary>
    /// <param name="trans">Start transform.</param>
    /// <param name="layer">Layer to be set.</param>
    public static void SetObjectLayer(Transform trans, int layer)
    {
        // The start transform always takes the layer, trigger or not. A child is skipped, together
        // with its whole subtree, when the first Collider on it is a trigger.
        trans.gameObject.layer = layer;

        for (int i = 0; i < trans.childCount; ++i)
        {
            Transform child = trans.GetChild(i);

            Collider coll = child.GetComponent<Collider>();

            // We do not want to move any triggers!
            if (coll == null || !coll.isTrigger)
                SetObjectLayer(trans.GetChild(i), layer);
        }
    }

    /// <summary>
    /// In order to check colliders to see if a point is inside of them or not we must send a starting point out from the collider. This is because some non-convex colliders
    /// may give false results for the check since some chunk of the collider may reside outside of another. To solve this we send the test outside and in the map using the normalized
    /// vector from the target point to the collider center.
    /// </summary>
    /// <param name="point">The point we are checking if it is inside of a collider.</param>
    /// <returns>bool - if the test that the point is inside</returns>
    public static bool IsInside(this Collider test, Vector3 point, float buffer = kTestBufferLength)
    {
        // The ray starts kTestLength - buffer units from the point, on the side away from the
        // bounds center, and runs kTestLength units toward it, so it ends buffer units past the
        // point. With the defaults it starts 99.5 units out and ends 0.5 units beyond.
        // Collider.Raycast tests only this collider, so other colliders and layer masks play no
        // part.
        RaycastHit hit;
        
        // Find the center of our test collider, this is where the point we are looking for must lie within
        Vector3 center = test.bounds.center;

        // Find the direction that the test ray should go from kMainTestLength units away to the location. This will provide a check where the point
        // will be found inside the collider unless some extreme outlier causes the collider to be non-convex.
        Vector3 directionVec = center - point;
        float magnitude = directionVec.magnitude;    // Track magnitude
        // A point within 0.0001 of the bounds center gives no usable direction and counts as
        // inside without a raycast.
        if (magnitude <= 0.0001f)
            return true;

        // Normalize
        directionVec /= magnitude;

        // Fire the test ray
        Ray r = new Ray(point - (directionVec * (kTestLength - buffer)), directionVec);
        
        // The raycast going to and from the point should have some kind of intersection with the collider now if the point is inside the collider
        return test.Raycast(r, out hit, kTestLength);
    }

    /// <summary>
    /// isTrigger is static return true, if the Collider is a trigger (without using a r6 cast)
    /// 
    /// we need this because of missing internal unity properties forwarded as public
    /// 
    /// </summary>
    /// <param name="testCollider"></param>
    /// <returns></returns>
    public static bool IsTrigger(this Collider testCollider)
    {
        // Terrain colliders are always reported as non-triggers; isTrigger is read only for other
        // collider types.
        if (testCollider is TerrainCollider)
            return false;
        else
            return testCollider.isTrigger;
    }

    /// <summary>
    /// This function is meant to find and return the middle vertex positions of four rectangle faces on a collider (in that the returned positions will be the 
    /// horizontal middle of the vertical faces).
    /// </summary>
    /// <param name="collider">The collider to check.</param>
    /// <returns>An 8 element long array of bounding vertex world space positions where index 0 is the closest to the top (+Y bias) and index 4 is closest to bottom (-Y bias)</returns>
    public static Vector3[] GetColliderVertexPositions(BoxCollider testCollider)
    {
        /**
        * The following code and variable naming follows the following graph (using ASCII art)
        * 
        *         1+---+0
        *         /   /|
        *        /   / |
        *       3+---+2|
        *        |   | +4
        *        |   |/
        *        |   /
        *       5+---+6
        * 
        * Top Square is +Y up
        * Bottom Square is -Y down
        **/

        // Create 8 return vertex positions for the "middle" part of each face of the cube
        Vector3[] positions = new Vector3[8];

        // Store original localToWorldMatrix and rotation
        Matrix4x4 tempMatrix = testCollider.transform.localToWorldMatrix;
        // tempMatrix is taken before the rotation reset, so the returned points still follow the
        // collider's real rotation. The rotation has to be restored before returning, or the
        // object stays unrotated.
        Quaternion tempRotation = testCollider.transform.rotation;

        // Assign identity to rotation (don't care about how much the collider is rotated)
        testCollider.transform.rotation = Quaternion.identity;

        // Store the half size of the collider, in local space: tempMatrix applies the scale
        Vector3 halfSize = testCollider.size * 0.5f;

        // Assign Each Vertex (Origin is the top-front-left corner, vertices marked in ASCII art above)    NOTE: We use X = kEdgeThreshold * X because we want all boundary points to be found within the collider
        positions[0] = tempMatrix.MultiplyPoint3x4(halfSize + testCollider.center);
        // Corners 0 and 7 use the full half size, while 1 to 6 are pulled in to 95% on x and z.
        // With halfSize (2, 1, 2), a zero center and an identity matrix, 0 is (2, 1, 2), 1 is
        // (-1.9, 1, 1.9) and 7 is (-2, -1, -2). Indices 0 to 3 sit at +y, 4 to 7 at -y.
        positions[1] = tempMatrix.MultiplyPoint3x4(new Vector3(-1.0f * (kEdgeThreshold * halfSize.x), halfSize.y, 1f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[2] = tempMatrix.MultiplyPoint3x4(new Vector3(1f * (kEdgeThreshold * halfSize.x), halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[3] = tempMatrix.MultiplyPoint3x4(new Vector3(-1f * (kEdgeThreshold * halfSize.x), halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[4] = tempMatrix.MultiplyPoint3x4(new Vector3(1.0f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, 1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[5] = tempMatrix.MultiplyPoint3x4(new Vector3(-1f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, 1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[6] = tempMatrix.MultiplyPoint3x4(new Vector3(1.0f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[7] = tempMatrix.MultiplyPoint3x4(-halfSize + testCollider.center);

        // Restore the original rotation
        testCollider.transform.rotation = tempRotation;

        // Return the sample points
        return positions;
    }

    /// <summary>
    /// This function is meant to find and return the middle vertex positions of four rectangle faces on a collider that are on the bottom (in that the returned positions will be the 
    /// horizontal middle of the vertical faces).
    /// </summary>
    /// <param name="collider">The collider to check.</param>
    /// <returns>An array of the bounding vertex world space positions that lie below the average height of all eight vertices.</returns>
    public static Vector3[] GetColliderBottomPositions(BoxCollider testCollider)
    {

        /**
        * The following code and variable naming follows the following graph (using ASCII art)
        * 
        *         1+---+0
        *         /   /|
        *        /   / |
        *       3+---+2|
        *        |   | +4
        *        |   |/
        *        |   /
        *       5+---+6
        * 
        * Top Square is +Y up
        * Bottom Square is -Y down
        **/

        // Create 8 return vertex positions for the "middle" part of each face of the cube
        Vector3[] positions = new Vector3[8];

        // Store original localToWorldMatrix and rotation
        Matrix4x4 tempMatrix = testCollider.transform.localToWorldMatrix;
        // This is the same capture and restore as in GetColliderVertexPositions: tempMatrix keeps
        // the real rotation, and the rotation must be put back before returning.
        Quaternion tempRotation = testCollider.transform.rotation;

        // Assign identity to rotation (don't cart about how much the collider is rotated)
        testCollider.transform.rotation = Quaternion.identity;

        // Store the half size of the collider, in local space: tempMatrix applies the scale
        Vector3 halfSize = testCollider.size * 0.5f;

        // Assign Each Vertex (Origin is the top-front-left corner, vertices marked in ASCII art above)    NOTE: We use X = kEdgeThreshold * X because we want all boundary points to be found within the collider
        positions[0] = tempMatrix.MultiplyPoint3x4(halfSize + testCollider.center);
        positions[1] = tempMatrix.MultiplyPoint3x4(new Vector3(-1.0f * (kEdgeThreshold * halfSize.x), halfSize.y, 1f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[2] = tempMatrix.MultiplyPoint3x4(new Vector3(1f * (kEdgeThreshold * halfSize.x), halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[3] = tempMatrix.MultiplyPoint3x4(new Vector3(-1f * (kEdgeThreshold * halfSize.x), halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[4] = tempMatrix.MultiplyPoint3x4(new Vector3(1.0f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, 1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[5] = tempMatrix.MultiplyPoint3x4(new Vector3(-1f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, 1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[6] = tempMatrix.MultiplyPoint3x4(new Vector3(1.0f * (kEdgeThreshold * halfSize.x), -1.0f * halfSize.y, -1.0f * (kEdgeThreshold * halfSize.z)) + testCollider.center);
        positions[7] = tempMatrix.MultiplyPoint3x4(-halfSize + testCollider.center);

        // Restore the original rotation
        testCollider.transform.rotation = tempRotation;

        // For an upright box this keeps points 4 to 7; a tilted box can yield a different count.
        List<Vector3> finalPos = new List<Vector3>();

        // Calculate average height
        float avg = 0;
        for (int i = 0; i < positions.Length; ++i)
            avg += positions[i].y;

        avg /= positions.Length;

        for (int i = 0; i < positions.Length; ++i)
        {
            // Strict less-than drops points exactly at the average, so a box with no height and no
            // tilt returns an empty array.
            if (positions[i].y < avg)
                finalPos.Add(positions[i]);
        }

        // Return the sample points
        return finalPos.ToArray();
    }

    /// <summary>
    /// This function is meant to find and return an array containing the eight corner vertices of the given Bounds.
    /// Index 0 is the minimum corner and index 1 is the maximum corner.
    /// </summary>
    /// <param name="bounds">The bounds to find the corners of.</param>
    /// <returns>An 8 element long array of vertices as Vector3 points.</returns>
    public static Vector3[] GetBoundsVertexPositions(Bounds bounds)
    {
        var cornerPoints = new Vector3[8];

        // Indices 0, 2, 4 and 6 lie at min.y, and 1, 3, 5 and 7 at max.y. The points are in
        // whatever space bounds is in.
        cornerPoints[0] = bounds.min;
        cornerPoints[1] = bounds.max;
        cornerPoints[2] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z);
        cornerPoints[3] = new Vector3(bounds.min.x, bounds.max.y, bounds.min.z);
        cornerPoints[4] = new Vector3(bounds.max.x, bounds.min.y, bounds.min.z);
        cornerPoints[5] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z);
        cornerPoints[6] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z);
        cornerPoints[7] = new Vector3(bounds.max.x, bounds.max.y, bounds.min.z);

        return cornerPoints;
    }

    /// <summary>
    /// This function finds the lowest four points of a given set of bounds.
    /// </summary>
    /// <param name="bounds">The set of bounds to check.</param>
    /// <returns>An array containing the lowest four points in local space.</returns>
    public static Vector3[] GetBoundsBottomPositions(Bounds bounds)
    {
        Vector3[] cornerPoints = GetBoundsVertexPositions(bounds);

        List<Vector3> lowestPoints = new List<Vector3>();
        for (int i = 0; i < cornerPoints.Length; ++i )
        {
            // This uses strict less-than against the center. Bounds with height give the four
            // min.y corners 0, 2, 4 and 6; bounds with zero height give none.
            if (cornerPoints[i].y < bounds.center.y)
                lowestPoints.Add(cornerPoints[i]);
        }

        return lowestPoints.ToArray();
    }

    /// <summary>
    /// This function will transfer a set of bounds from one cohordinate system to another without scale. For example, we use this function 
    /// to get the collider covering a tree (building base) and transfer it to a second tree (a grid tile) so that we may check if the value 
    /// should be shown as valid (since all base collider points are valid), or if it should not be shown as valid (since atleast one base
    /// collider point is invalid). We keep the orientation of the boundaries the same
    /// </summary>
    /// <param name="source">The source transform where the original bounding box is in local space on (also known as the cohordinate system).</param>
    /// <param name="dest">The transform we are going to transform the bounding box into.</param>
    /// <param name="localBounds">The bounds in local space of the source that we want to move to the destination.</param>
    public static Bounds TransferBounds(Transform source, Transform dest, Vector3 localCenter, Vector3 localSize)
    {
        // We need to know the VECTOR between the origins of the trees, in other words move the maximum extents that the collider occupies in the original tree down to the new tree (including translation)

        // Assign temp scale
        Vector3 scale = localSize;

        // Assign collider center and transform it relative to the grid
        Vector3 colliderCenter = localCenter;
        // The offsets use the full localSize from the center along each source axis, and Bounds
        // takes a size. So when both transforms are identical, the result has localSize as its
        // size.
        Vector3 centerInSpace = source.TransformPoint(colliderCenter);
        // TransformPoint and InverseTransformPoint both apply scale, so with matching rotations a
        // dest scale of 2 halves the resulting size.
        Vector3 centerInDest = dest.transform.InverseTransformPoint(centerInSpace);

        // transform X, Y and Z bounds separately so that we get the correct orientation and maximum extents
        Vector3 xMaxInSpace = source.TransformPoint(colliderCenter + new Vector3(scale.x, 0.0f, 0.0f));
        Vector3 yMaxInSpace = source.TransformPoint(colliderCenter + new Vector3(0.0f, scale.y, 0.0f));
        Vector3 zMaxInSpace = source.TransformPoint(colliderCenter + new Vector3(0.0f, 0.0f, scale.z));

        Vector3 xMaxInDest = dest.transform.InverseTransformPoint(xMaxInSpace);
        Vector3 yMaxInDest = dest.transform.InverseTransformPoint(yMaxInSpace);
        Vector3 zMaxInDest = dest.transform.InverseTransformPoint(zMaxInSpace);

        Vector3 xDir = xMaxInDest - centerInDest;
        Vector3 yDir = yMaxInDest - centerInDest;
        Vector3 zDir = zMaxInDest - centerInDest;

        // Adding the three axis vectors before taking absolute values maps each source axis onto
        // the dest axis it lines up with. Take size (2, 4, 6), an unrotated source and dest turned
        // 90 degrees about Y: xDir is (0, 0, 2), yDir (0, 4, 0), zDir (-6, 0, 0), so the sum is
        // (-6, 4, 2) and the size is (6, 4, 2).
        Vector3 bounds = xDir + yDir + zDir;
        bounds = new Vector3(Mathf.Abs(bounds.x), Mathf.Abs(bounds.y), Mathf.Abs(bounds.z));

        return new Bounds(centerInDest, bounds);
    }

    #region Converting Vector3, String Repersentations

    /// <summary>
    /// This fuction converts the given Vecor3 into a string representation, and strips unncessary data off thats left over from the conversion.
    /// </summary>
    /// <param name="vector">The Vector3 to convert to a string.</param>
    /// <returns>A string representation of the given Vector3.</returns>
    public static string ToPreciseVector3String(this Vector3 vector)
    {
		// The invariant culture is set for the call so the decimal point is always '.', whatever
		// the user's locale. finally puts the caller's culture back even if formatting throws, and
		// only this thread is affected.
		CultureInfo prev = Thread.CurrentThread.CurrentCulture;
		try
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			// "0.###" keeps at most three decimals and drops trailing zeros: (1.5, 2, 0.12345)
			// becomes "(1.5, 2, 0.123)".
			return vector.ToString("0.###");
		}
	    finally
	    {
		    // restore
		    Thread.CurrentThread.CurrentCulture = prev;
	    }
    }

	/// <summary>
	/// This fuction converts the given Quaternion into a string representation, and strips unncessary data off thats left over from the conversion.
	/// </summary>
	/// <param name="quaternion">The Quaternion to convert to a string.</param>
	/// <returns>A string representation of the given Quaternion.</returns>
	public static string ToPreciseQuaternionString( this Quaternion quaternion )
	{
		CultureInfo prev = Thread.CurrentThread.CurrentCulture;
		try
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			// This uses the same format as vectors: the identity quaternion prints as "(0, 0, 0,
			// 1)".
			return quaternion.ToString( "0.###" );
		}
		finally
		{
			// restore
			Thread.CurrentThread.CurrentCulture = prev;
		}
	}

    #endregion

    /// <summary>
    /// This function will remove the extension on a given string witch represents a file, and returns the base file name.
    /// </summary>
    /// <param name="path">The string representing the file path.</param>
    /// <returns>The base path with extension removed.</returns>
    public static string RemoveExtension(this string path)
    {
        // Null and empty both give an empty string, never null.
        if (string.IsNullOrEmpty(path))
            return string.Empty;

        // DON'T USE PATH METHODS FOR FILE OPERATIONS, pointed out by Microsoft, Mono, and all web advice/forums. Use Index.Of Index.Substring
        int dotLoc = path.LastIndexOf('.');

        // The last '.' in the whole string counts: "file.tar.gz" gives "file.tar", and "a.b/c"
        // gives "a" because the dot sits in a folder name.
        if (dotLoc != -1)
            return path.Substring(0, dotLoc);

        return path;
    }

    /// <summary>
    /// Provides a way to retrieve only the file extension from a path.
    /// </summary>
    /// <param name="path">The path to retrieve the file extension from.</param>
    /// <returns>
    /// The corresponding file extension from the path if found and it contains an
    /// extension; or an empty string if no extension is associated with the path.
    /// </returns>
    public static string GetFileExtension(string path)
    {
        if (string.IsNullOrEmpty(path))
            return string.Empty;

        // Don't use PATH methods for file operations as advised from Microsoft/Mono;
        // instead use Index.Of and Index.Substring.
        int dotLoc = path.LastIndexOf('.');

        // The dot is kept: "tex/rock.png" gives ".png", and a name ending in '.' gives ".".
        if (dotLoc != -1)
            return path.Substring(dotLoc);

        return String.Empty;
    }
    /// <summary>
    /// Provides a way to retrieve only the file extension from a path.
    /// </summary>
    /// <param name="path">The path to retrieve the file extension from.</param>
    /// <returns>
    /// The file extension of the path; otherwise an empty string.
    /// </returns>
    public static string FileExtension(this string path)
    {
        return GetFileExtension(path);
    }

    /// <summary>
    /// This function will extract the relative path to @folder from the given @path
    /// and return the value. This is depended on each folder being unique without
    /// sub-folders holding the same name, for example 'district' in the 'studios\district'
    /// directory where 'studios' is a subfolder of 'district' with 'acquitted' sharing
    /// the same name.
    /// </summary>
    /// <param name="path">The full source path to retrieve subfolders from.</param>
    /// <param name="folder">The name of the folder to extract from the full path.</param>
    /// <returns>A subfolder from the base path starting at @folder.</returns>
    public static string ExtractRelativePath( this string path, string folder )
    {
        if ( string.IsNullOrEmpty( path ) )
            return string.Empty;

        // get the relative folder if available
        var relative = path.IndexOf( "/" + folder + "/", System.StringComparison.InvariantCulture );

        // if the index exists, trim off the rest up and extract the information
        if (relative != -1)
            return path.Substring( relative + folder.Length + 2 );

        // No match returns the full input, not an empty string.
        return path;
    }

    /// <summary>
    /// This function will compute the bezier point at the position in t (in [0,1]) on the bezier curve defined by the four points: p0, p1, p2, p3
    /// </summary>
    /// <param name="t">The t point to find the value at.</param>
    /// <param name="p0">The first point.</param>
    /// <param name="p1">The second point.</param>
    /// <param name="p2">The third point.</param>
    /// <param name="p3">The fourth point.</param>
    /// <returns>The Vector3 point in space at the given t param for the given Vectors.</returns>
    public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // This is the cubic Bernstein form: t = 0 gives p0, t = 1 gives p3, and t = 0.5 weights
        // the points 0.125, 0.375, 0.375 and 0.125. t is not clamped, so values outside [0, 1]
        // extrapolate past the ends.
        float tSquared = (t * t);
        float tCubed = tSquared * t;
        float minust = 1.0f - t;
        float minustSquared = (minust * minust);
        float minustCubed = minustSquared * minust;
        Vector3 answer = (minustCubed * p0) + (3.0f * minustSquared * t * p1) + (3.0f * minust * tSquared * p2) + (tCubed * p3);

        return answer;
    }

    /// <summary>
    /// This method handles loading a specific level by its name.
    /// </summary>
    /// <param name="levelName">The name of the level to load.</param>
    public static void LoadLevel(string levelName)
    {
        // Single mode replaces every loaded scene, and the switch completes on the next frame, so
        // code right after this call still runs in the old scene.
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// This method handles loading a specific scene by its index.
    /// </summary>
    /// <param name="index">The index of the scene to load.</param>
    public static void LoadLevel(int index)
    {
        SceneManager.LoadScene(index);
    }

    /// <summary>
    /// This method returns the current loaded scene index.
    /// </summary>
    public static int LoadedLevel
    {
        // A scene that is not in the build settings reports -1.
        get { return SceneManager.GetActiveScene().buildIndex; } // original from Unity: UnityEngine.Application.loadedLevel ->not allowed in > Unity 5.3 due to changes
    }

    /// <summary>
    /// This method returns the name of the current scene.
    /// </summary>
    public static string LoadedLevelName
    {
        get { return SceneManager.GetActiveScene().name; } // original from Unity: UnityEngine.Application.loadedLevelName -> not allowed in > Unity 5.3 due to changes
    }

    /// <summary>
    /// This method returns the total available scene count.
    /// </summary>
    public static int LevelCount
    {
        // This counts scenes in the build settings, not the ones currently loaded.
        get { return SceneManager.sceneCountInBuildSettings; } // original from Unity: UnityEngine.Application.levelCount -> not allowed in > Unity 5.3 due to changes
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the emission rate.
    /// </summary>
    /// <param name="ps">The particle system to set the emission rate of.</param>
    /// <param name="rate">The rate of particle emission.</param>
    public static void SetParticleEmissionRate(ParticleSystem ps, float rate)
    {
        if (ps != null)
        {
            // EmissionModule writes straight through to the particle system, so setting it on this
            // local value changes the system. The float becomes a constant curve.
            ParticleSystem.EmissionModule em = ps.emission;
            em.rateOverTime = rate;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the particle emisison rate.
    /// </summary>
    /// <param name="ps">The particle system to return the emission rate from.</param>
    /// <returns>The rate of particle emission.</returns>
    public static float GetParticleEmissionRate(ParticleSystem ps)
    {
        if (ps != null)
        {
            return ps.emission.rateOverTime.constant;
        }
        return 0f;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the emission enabled boolean.
    /// </summary>
    /// <param name="ps">The particle system to set the emission enabled on.</param>
    /// <param name="enable">The boolean to use for emission enabled state.</param>
    public static void SetParticleEmissionEnabled(ParticleSystem ps, bool enable)
    {
        if (ps != null)
        {
            // This only stops or resumes emission; it neither clears live particles nor stops the
            // system.
            ParticleSystem.EmissionModule em = ps.emission;
            em.enabled = enable;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the emission enabled boolean.
    /// </summary>
    /// <param name="ps">The particle system to check emission enabled state of.</param>
    /// <returns>Boolean value for the emission enabled state.</returns>
    public static bool GetParticleEmissionEnabled(ParticleSystem ps)
    {
        if (ps != null)
        {
            return ps.emission.enabled;
        }
        // A null system reads as disabled.
        return false;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the start color for particles.
    /// </summary>
    /// <param name="ps">The particle system to set the start color for.</param>
    /// <param name="color">The color to set on the particle system.</param>
    public static void SetParticleStartColor(ParticleSystem ps, Color color)
    {
        if (ps != null)
        {
            ParticleSystem.MinMaxGradient grad = ps.main.startColor;
            grad.color = color;
            ParticleSystem.MainModule main = ps.main;
            main.startColor = grad;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the start speed for particles.
    /// </summary>
    /// <param name="ps">The particle system to set the start speed for.</param>
    /// <param name="speed">The speed to assign to the particle system.</param>
    public static void SetParticleStartSpeed(ParticleSystem ps, float speed)
    {
        if (ps != null)
        {
            ParticleSystem.MinMaxCurve startSpeed = ps.main.startSpeed;
            startSpeed.constant = speed;
            ParticleSystem.MainModule main = ps.main;
            main.startSpeed = startSpeed;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the start speed for particle.
    /// </summary>
    /// <param name="ps">The particle system to return the start speed from.</param>
    /// <returns>The start speed of the particle system.</returns>
    public static float GetParticleStartSpeed(ParticleSystem ps)
    {
        if (ps != null)
        {
            // Only the Constant-mode value is read; curves in other modes keep their data
            // elsewhere. A null system reads as 0.
            return ps.main.startSpeed.constant;
        }
        return 0f;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the start size for particles.
    /// </summary>
    /// <param name="ps">The particle system to set the start size for.</param>
    /// <param name="size">The size to assign to the particle system.</param>
    public static void SetParticleStartSize(ParticleSystem ps, float size)
    {
        if (ps != null)
        {
            ParticleSystem.MinMaxCurve startSize = ps.main.startSize;
            startSize.constant = size;
            ParticleSystem.MainModule main = ps.main;
            main.startSize = startSize;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the start size for particle.
    /// </summary>
    /// <param name="ps">The particle system to return the start size from.</param>
    /// <returns>The start size of the particle system.</returns>
    public static float GetParticleStartSize(ParticleSystem ps)
    {
        if (ps != null)
        {
            return ps.main.startSize.constant;
        }
        return 0f;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the start rotation.
    /// </summary>
    /// <param name="ps">The particle system to set the start rotation for.</param>
    /// <param name="rotation">The rotation to assign to the particle system.</param>
    public static void SetParticleStartRotation(ParticleSystem ps, float rotation)
    {
        if (ps != null)
        {
            ParticleSystem.MinMaxCurve startRotation = ps.main.startRotation;
            startRotation.constant = rotation;
            ParticleSystem.MainModule main = ps.main;
            main.startRotation = startRotation;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the duration of the particle system.
    /// </summary>
    /// <param name="ps">The particle system to return the duration from.</param>
    /// <returns>The duration of the particle system.</returns>
    public static float GetParticleDuration(ParticleSystem ps)
    {
        if (ps != null)
        {
            // Duration is the length of one cycle in seconds. A null system reads as 0.
            return ps.main.duration;
        }
        return 0f;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that sets the gravity modifier for the particle system.
    /// </summary>
    /// <param name="ps">The particle system to set the gravity modifier for.</param>
    /// <param name="modifier">The gravity modifier to assign to the particle system.</param>
    public static void SetParticleGravityModifier(ParticleSystem ps, float modifier)
    {
        if (ps != null)
        {
            ParticleSystem.MinMaxCurve gravityModifier = ps.main.gravityModifier;
            gravityModifier.constant = modifier;
            ParticleSystem.MainModule main = ps.main;
            main.gravityModifier = gravityModifier;
        }
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the gravity modifer from the particle system.
    /// </summary>
    /// <param name="ps">The particle system to return the gravity modifier from.</param>
    /// <returns>The gravity modifier of the particle system.</returns>
    public static float GetParticleGravityModifier(ParticleSystem ps)
    {
        if (ps != null)
        {
            return ps.main.gravityModifier.constant;
        }
        return 0f;
    }

    /// <summary>
    /// This is a wrapper method around Unity's ParticleAPI that returns the remaining lifetime of the particle.
    /// </summary>
    /// <param name="particle">The particle to return the lifetime for.</param>
    /// <returns>The remaining lifetime of the particle.</returns>
    public static float GetParticleLifetime(ParticleSystem.Particle particle)
    {
        // Particle is a struct passed by value, so this is the lifetime at the moment the particle
        // array was read, and it does not update.
        return particle.remainingLifetime;
    }

    /// <summary>
    /// This is a wrapper method around Unity's RenderTexture API that enables generating mip maps for the texture.
    /// </summary>
    /// <param name="texture">The texture to toggle auto mip map generation for.</param>
    /// <param name="generateMips">The bool value to set the generate mip maps parameter.</param>
    public static void SetGenerateMipMaps(RenderTexture texture, bool generateMips)
    {
        texture.autoGenerateMips = generateMips;
    }

    /// <summary>
    /// This is a wrapper method around Unity's MaterialPropertyBlock API that assigns a color with a name.
    /// </summary>
    /// <param name="propBlock">The material property block to set the name and color in.</param>
    /// <param name="name">The name for the color.</param>
    /// <param name="color">The color to set.</param>
    public static void SetMaterialPropertyBlockColor(MaterialPropertyBlock propBlock, string name, Color color)
    {
        propBlock.SetColor(name, color);
    }

    /// <summary>
    /// This is a wrapper method around Unity's TextEditor API that sets the content.
    /// </summary>
    /// <param name="te">The text editor to set the content on.</param>
    /// <param name="content">The content to assign to the text editor.</param>
    public static void SetTextEditorContent(TextEditor te, string content)
    {
        te.text = content;
    }

    /// <summary>
    /// This is a wrapper method around Unity's Random API that initializes the random seed.
    /// </summary>
    /// <param name="seed">The seed to initialize Unity's random number generator with.</param>
    public static void InitRandomSeed(int seed)
    {
        // UnityEngine.Random is shared global state. A fixed seed also repeats the draws in
        // GetRandomItem and RandomString, and with them the random suffix of GetGuid.
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>
    /// This is a wrapper method around Unity's Renderer API that will enable/disable light probes on a given
    /// renderer.
    /// </summary>
    /// <param name="renderer">The renderer to enable/disable use of light probes on.</param>
    /// <param name="useProbes">The bool value determining if probes shoudl be used or not on the renderer.</param>
    public static void SetLightProbeUsage(Renderer renderer, bool useProbes)
    {
        // Only BlendProbes and Off can be set here; any other mode is replaced.
        renderer.lightProbeUsage = useProbes ? LightProbeUsage.BlendProbes : LightProbeUsage.Off;
    }

    /// <summary>
    /// This is a wrapper method around Unity's Renderer API that lets us copy light probe usage from one
    /// renderer to another.
    /// </summary>
    /// <param name="rendererA">The first renderer to copy the light probe usage to.</param>
    /// <param name="rendererB">The second renderer to copy the light probe usage from.</param>
    public static void CopyLightProbeUsage(Renderer rendererA, Renderer rendererB)
    {
        // The copy goes from B to A and leaves rendererB untouched. Every mode is copied, not just
        // the two above.
        rendererA.lightProbeUsage = rendererB.lightProbeUsage;
    }

    /// <summary>
    /// This is a wrapper method around Unity's LineRenderer API that lets us assign the
    /// vertex count of the lines.
    /// </summary>
    /// <param name="lineRenderer">The line renderer to set the vertex count for.</param>
    /// <param name="vertexCount">The vertex count to assign to the line's vertices.</param>
    public static void SetLineVertexCount(LineRenderer lineRenderer, int vertexCount)
    {
        lineRenderer.positionCount = vertexCount;
    }

    /// <summary>
    /// This is a wrapper method around Unity's LineRenderer API that lets us set the start
    /// and end colors of the line.
    /// </summary>
    /// <param name="lineRenderer">The line renderer to set the colors for.</param>
    /// <param name="startColor">The starting color of the line.</param>
    /// <param name="endColor">The ending color of the line.</param>
    public static void SetLineColors(LineRenderer lineRenderer, Color startColor, Color endColor)
    {
        lineRenderer.startColor = startColor;
        lineRenderer.endColor = endColor;
    }

    /// <summary>
    /// This function builds a random string of the specified length.
    /// </summary>
    /// <param name="length">The length of the random string to generate.</param>
    /// <returns>The random string generated.</returns>
    public static string RandomString(int length)
    {
        // Length 0 gives an empty string, and a negative length makes Enumerable.Repeat throw
        // ArgumentOutOfRangeException. Each character is drawn independently, so repeats are
        // allowed.
        return new string(Enumerable.Repeat(Digits, length).Select(s => s[UnityEngine.Random.Range(0, s.Length)]).ToArray());
    }

    /// <summary>
    /// This function generates a new guid string based on number of ticks since a set time.
    /// </summary>
    /// <returns>A globally unique ID string.</returns>
    public static string GetGuid()
    {
        // The ID is milliseconds since a fixed UTC epoch in base 63, followed by two random
        // characters. Only the last two characters are random, so LargestRadixToLong on the rest
        // gives the time back. For example, 3969 ms, which is 63 squared, encodes as "100". Two
        // IDs from the same millisecond differ only in that suffix.
        var epoch = new DateTime(2016, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Convert.ToInt64 rounds the fractional milliseconds to the nearest whole value instead of
        // truncating.
        var milliSecondsSinceEpoch = Convert.ToInt64((DateTime.UtcNow - epoch).TotalMilliseconds);
        return milliSecondsSinceEpoch.LongToLargestRadixSystem() + RandomString(2);
    }

    #region LargestRadixConversion

    /// <summary>
    /// This function give us a character ID string given a number, in the largest radix degree to shorten our ID strings.
    /// </summary>
    /// <param name="decimalNumber">The number to convert to a largest radix string identifier.</param>
    /// <returns>The resulting character ID string.</returns>
    public static string LongToLargestRadixSystem(this long decimalNumber)
    {
        return LongToArbitrarySystem(decimalNumber, Digits.Length);
    }

    /// <summary>
    /// Arbitrary conversion of a number to the specified radix.
    /// </summary>
    /// <param name="decimalNumber">The number to convert.</param>
    /// <param name="radix">The radix/base of the number system to use.</param>
    /// <returns>A string representation (unicode) of the number in the given radix/base.</returns>
    /// <remarks>Max value for radix is 63!</remarks>
    public static string LongToArbitrarySystem(this long decimalNumber, int radix)
    {
        if (radix < 2 || radix > Digits.Length)
            throw new ArgumentException("The radix must be >= 2 and <= " + Digits.Length.ToString());

        if (decimalNumber == 0)
            return "0";

        // Digits are filled from the end of a 64-slot buffer, least significant first. Base 2
        // needs at most 63 slots for a long, so the buffer never overruns. For example, 255 in
        // radix 16 gives "FF".
        int index = 63;
        // Math.Abs throws OverflowException for long.MinValue, so that one value cannot be
        // converted.
        long currentNumber = Math.Abs(decimalNumber);
        char[] charArray = new char[64];

        while (currentNumber != 0)
        {
            int remainder = (int)(currentNumber % radix);
            charArray[index--] = Digits[remainder];
            currentNumber = currentNumber / radix;
        }

        // The result starts right after the last written slot. The sign is added separately
        // because only the magnitude was converted.
        string result = new String(charArray, index + 1, 64 - index - 1);
        if (decimalNumber < 0)
        {
            result = "-" + result;
        }

        return result;
    }

    /// <summary>
    /// This function converts a number converted to the largest radix system into a long again.
    /// </summary>
    /// <param name="number">The number to convert.</param>
    /// <returns>The given number as a long.</returns>
    public static long LargestRadixToLong(string number)
    {
        return ArbitrarySystemToLong(number, Digits.Length);
    }

    /// <summary>
    /// Arbitrary conversion of a number to the specified radix.
    /// </summary>
    /// <param name="number">The number to convert.</param>
    /// <param name="radix">The radix/base to convert to.</param>
    /// <returns>A long value of the whole number passed in.</returns>
    /// <remarks>Max value for radix is 63!</remarks>
    public static long ArbitrarySystemToLong(string number, int radix)
    {
        if (radix < 2 || radix > Digits.Length)
            throw new ArgumentException("The radix must be >= 2 and <= " + Digits.Length.ToString());

        if (String.IsNullOrEmpty(number))
            return 0;

        long result = 0;
        long multiplier = 1;
        // This reads from the last character and multiplies the place value by radix each step:
        // "FF" in radix 16 is 15 + 15 * 16 = 255. Digits are case-sensitive, since 'a' and 'A' are
        // different values.
        for (int i = number.Length - 1; i >= 0; i--)
        {
            char c = number[i];
            // A '-' counts as a sign only at index 0; anywhere else it is an invalid character and
            // throws.
            if (i == 0 && c == '-')
            {
                // This is the negative sign symbol
                result = -result;
                break;
            }

            int digit = Digits.IndexOf(c);
            if (digit == -1)
                throw new ArgumentException(
                    "Invalid character in the arbitrary numeral system number",
                    "number");

            result += digit * multiplier;
            multiplier *= radix;
        }

        return result;
    }

    #endregion

    #region Compare float, Vector3 and Quaternion approximates
    public static bool Approximately(float a, float b)
    {
        // The tolerance is absolute. Near 10000, floats are about 0.001 apart, so there only equal
        // values match.
        return Mathf.Abs(a - b) <= 0.0001f;
    }
    public static bool Approximately(float a, float b, float accuracy)
    {
        return Mathf.Abs(a - b) <= accuracy;
    }
    public static bool Approximately(Vector3 a, Vector3 b)
    {
        // This compares squared distance, so 0.0001 means a distance of 0.01 units.
        return (a - b).sqrMagnitude <= 0.0001f;
    }
    public static bool Approximately(Vector3 a, Vector3 b, float accuracy)
    {
        // accuracy is compared with the squared distance, so pass 0.25 to allow 0.5 units.
        return (a - b).sqrMagnitude <= accuracy;
    }
    public static bool Approximately(Quaternion a, Quaternion b)
    {
        // The absolute dot accepts q and -q, which are the same rotation. For unit quaternions,
        // 0.9999 allows about 1.6 degrees between the rotations.
        return Mathf.Abs(Quaternion.Dot(a, b)) >= 0.9999f;
    }
    public static bool Approximately(Quaternion a, Quaternion b, float accuracy)
	{
	    return Mathf.Abs(Quaternion.Dot(a, b)) >= 1 - accuracy;
	}
    #endregion

    #region Path Getters

	/// <summary>
	/// This method is more specifically for SotA but its location has been changed away from GameOptions.cs to resolve
	/// dependency and encapsulation issues with Options outside of the context of SotA.
	/// 
	/// This function will get the general data folder where we store data for the game. This is typically:
	///    <list type="number">
	///   <item>
	///    <description>Windows   : ${User.Application Data}\Quavolia\Shroud of the Avatar\{Path}.</description>
	///   </item>
	///   <item>
	///     <description>OS X      : /Users/{User}/Library/Application Support/Quavolia/Shroud of the Avatar/{Path}.</description>
	///   </item>
	///   <item>
	///     <description>Linux     : /home/{User}/.config/Quavolia/Shroud of the Avatar/{Path}.  </description>
	///   </item>
	///   </list>
	/// </summary>
	/// <param name="directoryPath">This is an additional path that we want to append to the default data path.</param>
	/// <returns>The default application data folder.</returns>
	[Obsolete( "it is recommended to use Options.GameOptions.GetApplicationDataFolder(string directoryPath) instead as this will return the " +
		"current DataPath wherein this method will return the default DataPath." )]
    public static string GetApplicationDataFolder(string directoryPath)
    {
        // The two fixed folder names and directoryPath are joined with the platform separator, so
        // an empty directoryPath leaves a trailing separator.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			string.Format( "Quavolia{0}Shroud of the Avatar{0}{1}", Path.DirectorySeparatorChar, directoryPath ) );
    }

    /// <summary>
    /// This method gets the root folder of the application data, typically
    /// 
    ///    <list type="number">
    ///   <item>
    ///    <description>Windows   : ${User.Application Data}.</description>
    ///   </item>
    ///   <item>
    ///     <description>OS X      : /Users/{User}/Library/Application Support/.</description>
    ///   </item>
    ///   <item>
    ///     <description>Linux     : /home/{User}/.config/.  </description>
    ///   </item>
    ///   </list>
    /// </summary>
    /// <returns></returns>
    public static string GetDefaultApplicationRootDataFolder()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }

	/// <summary>
	/// This method will return the default screenshot path for the game. This is not a platform independent folder
	/// but rather the general user folder where they can store photos, pictures...etc. The folder is created if it
	/// does not exist yet.
	/// 
	/// Example format(s):
	/// 
	/// <list type="number">
	/// <item><description>Windows: ${User.My Pictures}\SotA\.</description></item>
	/// </list>
	/// </summary>
	/// <returns>The default screenshot folder path.</returns>
	public static string GetScreenshotFolder()
	{
		var path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.MyPictures ), "SotA" );
		
		// CreateDirectory also creates missing parent folders and does nothing when the folder
		// exists, so a race between the check and the create does not throw.
		if ( !Directory.Exists( path ) )
			Directory.CreateDirectory( path );

		return path;
	}

	#endregion
}
