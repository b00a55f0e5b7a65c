// Stand-in for NGUI's ActiveAnimation: plays an object's legacy animation in a direction.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	/// <summary>Plays all the animation's clips (no clip name), as NGUI does with none given.</summary>
	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		anim.Play(null);
		return null;
	}
}
