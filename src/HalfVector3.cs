using UnityEngine;

/// <summary>
/// Represents a 3D vector using half floats. 
/// </summary>
/// <remarks>
/// Primarily used for reducing data size when reading/writing server replies.
/// </remarks>
public struct HalfVector3
{
    /// <summary>
    /// Each field holds the raw 16-bit half-float pattern from Mathf.FloatToHalf, not an integer
    /// value.
    /// </summary>
    public ushort x;
    public ushort y;
    public ushort z;

    public HalfVector3(Vector3 fullVector)
    {
        x = Mathf.FloatToHalf(fullVector.x);
        y = Mathf.FloatToHalf(fullVector.y);
        z = Mathf.FloatToHalf(fullVector.z);
    }
    public HalfVector3(ushort x, ushort y, ushort z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
