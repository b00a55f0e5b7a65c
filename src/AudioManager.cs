/*
 * Added to the Manager object on first use. Creates the background-music and sound-effect sources
 * at the saved volumes, starts the default music, and hands out the SoundControl that plays
 * through them. The default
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
                ReloadSoundVolume();
            }
            return soundControl;
        }
    }

    /// <summary>
    /// Applies the saved volumes to the music and the effects.
    /// </summary>
    public void ReloadSoundVolume() {
        SoundControl.BGMSource.volume = Manager.UserProfileManager.BackgroundMusicVolume;
        SoundControl.SFXSource.volume = Manager.UserProfileManager.SoundEffectVolume;
    }

    /// <summary>
    /// Switches the background music to the clip.
    /// </summary>
    public void PlayBackgroundMusic(AudioClip clip) {
        SoundControl.BGMSource.clip = clip;
        SoundControl.BGMSource.Play();
    }

    public void StopBackgroundMusic() {
        SoundControl.BGMSource.Stop();
    }

    /// <summary>
    /// Plays a clip once (a voice line) on an object of its own at the effects volume, and hands
    /// back its source so that the caller can stop it.
    /// </summary>
    public AudioSource Play(AudioClip clip) {
        AudioSource source = new GameObject("Play " + clip.name).AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = SoundControl.SFXSource.volume;
        source.Play();
        return source;
    }

    public void StopDefaultMusicAsync() {
        SoundControl.BGMSource.Pause();
    }

    public void ResumeDefaultMusicAsync() {
        SoundControl.BGMSource.Play();
    }
}
