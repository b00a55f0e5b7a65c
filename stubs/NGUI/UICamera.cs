// Stand-in for NGUI's UICamera: the event source of the UI; here it holds the hovered object and
// delivers the host's clicks.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The object under the pointer, if any.</summary>
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	/// <summary>
	/// Host-side (player and tests): clicks an object as a touch on it would. The click reaches it
	/// only when it is active in the hierarchy and has an enabled collider; then it gets
	/// OnPress(true), OnPress(false) and OnClick. Returns whether the click was delivered.
	/// </summary>
	public static bool Click(GameObject target)
	{
		if (target == null || !target.activeInHierarchy) return false;
		Collider col = target.GetComponent<Collider>();
		if (col == null || !col.enabled) return false;

		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (target == null) return true;
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (target == null) return true;
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
