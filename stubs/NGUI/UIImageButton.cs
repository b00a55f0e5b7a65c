// Stand-in for NGUI's UIImageButton: a button that swaps its sprite's image for hover, press and
// the disabled state.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	// Used when the object has no collider to hold the state.
	bool mEnabled = true;

	/// <summary>Whether the button takes clicks: its collider's enabled flag.</summary>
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
			UpdateImage();
		}
	}

	void Awake()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
	}

	void OnEnable()
	{
		UpdateImage();
	}

	void UpdateImage()
	{
		SetSprite(isEnabled ? normalSprite : disabledSprite);
	}

	void OnHover(bool isOver)
	{
		if (enabled && isEnabled) SetSprite(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (enabled && isEnabled)
			SetSprite(pressed ? pressedSprite : (UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite));
	}

	// A state without a sprite name keeps the current image.
	void SetSprite(string sprite)
	{
		if (target == null || string.IsNullOrEmpty(sprite)) return;
		target.spriteName = sprite;
		target.MakePixelPerfect();
	}
}
