/*
 * Swaps a sprite's image to match the button's state: hover, pressed, normal, or disabled when
 * this component is turned off. Each change calls MakePixelPerfect so the sprite takes on the new
 * image's size. Because of ExecuteInEditMode, the enable and disable handlers also run in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Enhanced Image Button")]
public class UIEnhancedImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public UILabel lable;
	
	private void Start()
	{
		// OnEnable runs before Start, so if no target is assigned, the first enable does not apply
		// the normal sprite.
		if (target == null) target = GetComponentInChildren<UISprite>();
	}
	
	void OnHover(bool isOver)
	{
		if(target != null && enabled)
		{
			target.spriteName = (isOver ? hoverSprite : normalSprite);
			target.MakePixelPerfect();
		}
	}
	
	void OnPress(bool pressed)
	{
		if(target != null && enabled)
		{
			target.spriteName = (pressed ? pressedSprite : normalSprite);
			target.MakePixelPerfect();
		}
	}
	
	void OnDisable()
	{
		if(target != null)
		{
			target.spriteName = disabledSprite;
			target.MakePixelPerfect();
		}
	}
	
	void OnEnable()
	{
		if(target != null)
		{
			target.spriteName = normalSprite;
			target.MakePixelPerfect();
		}
	}
}
