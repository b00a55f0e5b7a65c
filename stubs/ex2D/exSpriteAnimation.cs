// Stand-in for ex2D's exSpriteAnimation: Play records the clip asked for; no frame is drawn. exSpriteAnimState, a clip's state, holds nothing.
using UnityEngine;

public class exSpriteAnimation : MonoBehaviour
{
    string playing;

    public void Play(string name)
    {
        playing = name;
    }

    public bool IsPlaying(string name)
    {
        return playing == name;
    }
}


// ex2D's state of one clip of a sprite animation; the game only declares fields of it.
public class exSpriteAnimState
{
}
