// Stand-in for NGUI's AnimationOrTween namespace: the direction a tween or animation plays in.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
