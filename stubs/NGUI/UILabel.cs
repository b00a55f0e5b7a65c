// Stand-in for NGUI's UILabel: a text widget that keeps its text, font and line width.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;

	public UIFont font { get { return mFont; } set { mFont = value; } }

	public string text
	{
		get { return mText; }
		set { mText = (value == null) ? "" : value; }
	}

	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
}
