// Stand-in for NGUI's UITexture: a widget that draws the main texture of its material.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;

	public Material material { get { return mMat; } set { mMat = value; } }
}
