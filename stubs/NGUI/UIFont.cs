// Stand-in for the NGUI plug-in: UIFont, a bitmap font (only ever cleared from a label).
using UnityEngine;

public class UIFont : MonoBehaviour {
}
