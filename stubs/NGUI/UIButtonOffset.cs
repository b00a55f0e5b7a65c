// Stand-in for NGUI's UIButtonOffset: the press and hover offset effect of a button (no effect here).
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
}
