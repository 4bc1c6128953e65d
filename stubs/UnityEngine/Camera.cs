// Stand-in for the Unity engine: Screen and an orthographic Camera.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>An orthographic camera looking down its transform's +z.</summary>
    public sealed class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        /// <summary>Half the view height in world units.</summary>
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        /// <summary>Screen pixels (origin bottom left) to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = Screen.width / (float)Screen.height;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * m_OrthographicSize * aspect,
                (position.y / Screen.height * 2f - 1f) * m_OrthographicSize,
                position.z);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }
    }
}
