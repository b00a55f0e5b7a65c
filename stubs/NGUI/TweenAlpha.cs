// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget (or else the panel) on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;
	bool mLooked = false;
	UIWidget mWidget;
	UIPanel mPanel;

	void Find()
	{
		if (mLooked) return;
		mLooked = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null) mPanel = GetComponent<UIPanel>();
	}

	/// <summary>The current alpha: the widget's, else the panel's, else the value last set.</summary>
	public float alpha
	{
		get
		{
			Find();
			if (mWidget != null) return mWidget.alpha;
			if (mPanel != null) return mPanel.alpha;
			return mAlpha;
		}
		set
		{
			Find();
			mAlpha = value;
			if (mWidget != null) mWidget.alpha = value;
			else if (mPanel != null) mPanel.alpha = value;
		}
	}

	protected override void OnUpdate(float factor)
	{
		alpha = from + (to - from) * factor;
	}
}
