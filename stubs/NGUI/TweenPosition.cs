// Stand-in for NGUI's TweenPosition: tweens its transform's localPosition.
using UnityEngine;

/// <summary>
/// Sets localPosition by lerping between from and to.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor)
	{
		position = from * (1f - factor) + to * factor;
	}
}
