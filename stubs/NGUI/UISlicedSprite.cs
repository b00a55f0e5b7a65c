// Stand-in for NGUI's UISlicedSprite: a sprite drawn in nine slices; here a UISprite like any other.
public class UISlicedSprite : UISprite
{
}
