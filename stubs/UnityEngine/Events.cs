// Plain stand-in for the Unity engine's UnityEngine.Events namespace, which ScreenAlmanac imports.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
