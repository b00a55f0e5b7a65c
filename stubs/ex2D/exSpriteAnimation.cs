// Stand-in for ex2D's exSpriteAnimation: Play records the clip asked for; no frame is drawn.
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

