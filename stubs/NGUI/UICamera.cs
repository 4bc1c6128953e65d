// Stand-in for the NGUI plug-in: UICamera, the camera that sends interface events.
using UnityEngine;

/// <summary>
/// An event camera. currentCamera is the camera handling the current event (set by the host).
/// </summary>
public class UICamera : MonoBehaviour {
    public static Camera currentCamera;
}
