// Stand-in for NGUI's UISlider: a value from 0 to 1, optionally in steps, sent to a receiver
// whenever it changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>Gets functionName(float value); this object when none is set.</summary>
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	/// <summary>More than 1 snaps the value to that many evenly spaced steps, 0 and 1 included.</summary>
	public int numberOfSteps = 0;

	/// <summary>The handle that the player drags.</summary>
	public Transform thumb;

	/// <summary>The value before snapping to steps.</summary>
	public float rawValue = 1f;

	public float sliderValue
	{
		get { return Snap(rawValue); }
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (after != before) Send(after);
		}
	}

	/// <summary>As NGUI's slider does, it sends its value once when it starts.</summary>
	void Start()
	{
		Send(sliderValue);
	}

	float Snap(float val)
	{
		val = Mathf.Clamp01(val);
		if (numberOfSteps > 1)
		{
			float last = numberOfSteps - 1;
			val = Mathf.Round(val * last) / last;
		}
		return val;
	}

	void Send(float val)
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
	}
}
