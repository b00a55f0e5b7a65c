// Stand-in for iTween: ValueTo runs a value from "from" to "to" over "time" seconds of frames (linear
// easing), sending "onupdate" with each value and "oncomplete" at the end to the target object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear
	}

	float from;
	float to;
	float time;
	float elapsed;
	string onupdate;
	string oncomplete;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = System.Convert.ToSingle(args["from"]);
		tween.to = System.Convert.ToSingle(args["to"]);
		tween.time = System.Convert.ToSingle(args["time"]);
		tween.onupdate = (string)args["onupdate"];
		tween.oncomplete = (string)args["oncomplete"];
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = (time > 0f) ? Mathf.Clamp01(elapsed / time) : 1f;
		if (onupdate != null) gameObject.SendMessage(onupdate, from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
		if (t >= 1f)
		{
			Destroy(this);
			if (oncomplete != null) gameObject.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
		}
	}
}
