// Stand-in for NGUI's UILabel: a text widget that keeps its text, font and line width.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;
	[SerializeField] bool mEncoding = true;

	public UIFont font { get { return mFont; } set { mFont = value; } }

	public string text
	{
		get { return mText; }
		set { mText = (value == null) ? "" : value; }
	}

	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	/// <summary>Whether [RRGGBB] colour tags in the text are read as colours.</summary>
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
}
