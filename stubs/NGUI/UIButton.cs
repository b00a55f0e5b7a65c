// Stand-in for NGUI's UIButton: a button whose enabled state is its collider's, and which tints
// its tween target while disabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	// Used when the object has no collider to hold the state.
	bool mEnabled = true;
	bool mHasDefault = false;
	Color mDefaultColor = Color.white;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return (col != null) ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			UpdateColor(value, false);
		}
	}

	/// <summary>
	/// Gives the tween target's widget (this object's when there is no target) its own colour when
	/// enabled, disabledColor when not.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget == null) return;
		if (!mHasDefault)
		{
			mHasDefault = true;
			mDefaultColor = widget.color;
		}
		widget.color = shouldBeEnabled ? mDefaultColor : disabledColor;
	}
}
