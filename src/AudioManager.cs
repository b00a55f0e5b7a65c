/*
 * Added to the Manager object on first use. Creates the background-music and sound-effect sources,
 * starts the default music, and hands out the SoundControl that plays through them. The default
 * music stops while an ad takes over the screen and resumes after it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
    private SoundControl soundControl;

    public SoundControl SoundControl {
        get {
            if (soundControl == null) {
                AudioSource bgm = gameObject.AddComponent<AudioSource>();
                bgm.clip = (AudioClip)Resources.Load("Audio/BGM/Default", typeof(AudioClip));
                bgm.loop = true;
                bgm.Play();
                soundControl = new SoundControl(bgm, gameObject.AddComponent<AudioSource>());
            }
            return soundControl;
        }
    }

    public void StopDefaultMusicAsync() {
        SoundControl.BGMSource.Pause();
    }

    public void ResumeDefaultMusicAsync() {
        SoundControl.BGMSource.Play();
    }
}
