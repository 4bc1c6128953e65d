// Stand-in for the Unity engine (placeholder while the stand-in is written).
namespace UnityEngine { }
