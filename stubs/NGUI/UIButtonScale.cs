// Stand-in for NGUI's UIButtonScale: the press and hover scale effect of a button (no effect here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
}
