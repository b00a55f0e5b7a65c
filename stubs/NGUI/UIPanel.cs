// Stand-in for NGUI's UIPanel: the component that draws the widgets under it while enabled.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}
