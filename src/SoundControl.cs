/*
 * Plays the game's sounds through the AudioManager's two sources: the looping background music
 * and the sound effects, each at the volume the AudioManager gives it. Clips are loaded from
 * Resources/Audio by name.
 */
using UnityEngine;

public class SoundControl {
    public enum CommonSFX {
        PopupClose
    }

    private AudioSource bgmSource;
    private AudioSource sfxSource;

    public SoundControl(AudioSource bgmSource, AudioSource sfxSource) {
        this.bgmSource = bgmSource;
        this.sfxSource = sfxSource;
    }

    public AudioSource BGMSource {
        get { return bgmSource; }
    }

    public void PlayCommonSFX(CommonSFX sfx) {
        sfxSource.clip = (AudioClip)Resources.Load("Audio/SFX/" + sfx, typeof(AudioClip));
        sfxSource.Play();
    }
}
