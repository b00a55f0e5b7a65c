// Stand-in for NGUI's NGUITools: helper functions on game objects.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The object's path from its root, as "Root/Child/Leaf".</summary>
	public static string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		Transform t = obj.transform.parent;
		while (t != null)
		{
			path = t.name + "/" + path;
			t = t.parent;
		}
		return path;
	}

	/// <summary>The first T on the object or one of its parents, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
			t = t.parent;
		}
		return null;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}
