// Stand-in for iTween: ValueTo moves a value from "from" to "to" over "time" seconds of frame time,
// sending it to the target's "onupdate" method each frame and calling "oncomplete" at the end.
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
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.onupdate = (string)args["onupdate"];
		tween.oncomplete = (string)args["oncomplete"];
	}

	void Update()
	{
		elapsed = System.Math.Min(elapsed + Time.deltaTime, time);
		if (onupdate != null)
		{
			gameObject.SendMessage(onupdate, from + (to - from) * (time > 0f ? elapsed / time : 1f), SendMessageOptions.DontRequireReceiver);
		}
		if (elapsed >= time)
		{
			Destroy(this);
			if (oncomplete != null)
			{
				gameObject.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
