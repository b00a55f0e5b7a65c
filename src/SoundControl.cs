/*
 * Plays the game's sounds through the AudioManager's two sources: the looping background music
 * and the sound effects, each at the volume the AudioManager gives it. Clips are loaded from
 * Resources/Audio by name.
 */
using UnityEngine;

public class SoundControl {
    public enum CommonSFX {
        PopupClose,
        Warning,
        Message,
        Button02
    }

    /// <summary>
    /// The number of the level-up sound, for PlaySFX.
    /// </summary>
    public const int LvupSFX = 3;

    private AudioSource bgmSource;
    private AudioSource sfxSource;

    public SoundControl(AudioSource bgmSource, AudioSource sfxSource) {
        this.bgmSource = bgmSource;
        this.sfxSource = sfxSource;
    }

    public AudioSource BGMSource {
        get { return bgmSource; }
    }

    public AudioSource SFXSource {
        get { return sfxSource; }
    }

    /// <summary>
    /// The background music now set, null if none.
    /// </summary>
    public AudioClip BgmSound {
        get { return bgmSource.clip; }
    }

    public void PlayCommonSFX(CommonSFX sfx) {
        sfxSource.clip = (AudioClip)Resources.Load("Audio/SFX/" + sfx, typeof(AudioClip));
        sfxSource.Play();
    }

    /// <summary>
    /// Plays at the given volume, for instance to preview a new effects volume.
    /// </summary>
    public void PlayCommonSFX(CommonSFX sfx, float volume) {
        sfxSource.volume = volume;
        PlayCommonSFX(sfx);
    }

    public void PlayBGMWithVolume(float volume) {
        bgmSource.volume = volume;
        bgmSource.Play();
    }

    public void PlaySFX(SFXName sfx) {
        sfxSource.clip = (AudioClip)Resources.Load("Audio/SFX/" + sfx, typeof(AudioClip));
        sfxSource.Play();
    }

    /// <summary>
    /// Plays sound number index (the heroes' voice lines are 0 to 2, and 9 to 11 when the hero of a
    /// stage is revealed) on an object of its own, which the caller may destroy to cut it short.
    /// </summary>
    public AudioSource PlaySFX(int index, bool loop) {
        AudioSource source = PlaySFX(index);
        source.loop = loop;
        return source;
    }

    public AudioSource PlaySFX(int index) {
        AudioSource source = new GameObject("SFX " + index).AddComponent<AudioSource>();
        source.clip = (AudioClip)Resources.Load("Audio/SFX/" + index, typeof(AudioClip));
        source.volume = sfxSource.volume;
        source.Play();
        return source;
    }
}
