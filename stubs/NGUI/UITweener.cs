// Stand-in for NGUI's UITweener: the base of the tweens, which move from one value to another over
// duration seconds of frame time while enabled, forward (from -> to) or in reverse (to -> from).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	/// <summary>When a Once tween reaches its end, callWhenFinished is sent to this object.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;

	// 0 is the from end, 1 the to end.
	float mFactor = 0f;
	// 1 plays forward, -1 in reverse.
	float mSign = 1f;
	float mDelayLeft = 0f;
	bool mStarted = false;

	bool atEnd
	{
		get { return (mSign > 0f) ? mFactor >= 1f : mFactor <= 0f; }
	}

	/// <summary>
	/// Enabling a Once tween that stands at the end of its direction starts it again from the
	/// beginning; otherwise it carries on from where it is.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (style == Style.Once && atEnd) Reset();
	}

	protected virtual void Update()
	{
		// As NGUI's tweens ignore the time scale, a paused game's popups still move.
		float delta = Time.unscaledDeltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}

		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		// The factor moves 1 / duration per second, negatively in reverse.
		mFactor += ((duration > 0f) ? mSign / duration : mSign * 1000f) * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = Mathf.Clamp01(2f - mFactor);
				mSign = -mSign;
			}
			else if (mFactor < 0f)
			{
				mFactor = Mathf.Clamp01(-mFactor);
				mSign = -mSign;
			}
		}
		else if (atEnd)
		{
			mFactor = (mSign > 0f) ? 1f : 0f;
			Sample(mFactor, true);
			// Disabled before the message, so a receiver may start this tween again.
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			return;
		}

		Sample(mFactor, false);
	}

	/// <summary>Rewinds to the beginning of the current direction and shows that value.</summary>
	public virtual void Reset()
	{
		mStarted = false;
		mDelayLeft = delay;
		mFactor = (mSign > 0f) ? 0f : 1f;
		Sample(mFactor, false);
	}

	/// <summary>Shows the tween at a factor (0 = from, 1 = to), eased by method.</summary>
	public virtual void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);

		if (method == Method.EaseIn)
		{
			val = 1f - Mathf.Cos(val * Mathf.PI * 0.5f);
		}
		else if (method == Method.EaseOut)
		{
			val = Mathf.Sin(val * Mathf.PI * 0.5f);
		}
		else if (method == Method.EaseInOut)
		{
			val = 0.5f - 0.5f * Mathf.Cos(val * Mathf.PI);
		}

		OnUpdate(val, isFinished);
	}

	/// <summary>
	/// Applies an eased factor. A subclass overrides this one or the one-argument form, which
	/// the tweens here implement.
	/// </summary>
	protected virtual void OnUpdate(float factor, bool isFinished)
	{
		OnUpdate(factor);
	}

	protected virtual void OnUpdate(float factor) { }
}
