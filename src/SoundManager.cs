/*
 * Plays looping background music on one source and sound effects on a pool of sources. The pool is
 * the set of AudioSource components on sfx2dObj, and it is used round-robin. Enum values index
 * directly into the musics and sfx arrays.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
    public static SoundManager instance { get; private set; }

    public AudioSource mainAudio;
    public AudioClip[] musics;

    public AudioClip[] sfx;
    /// <summary>
    /// Holds the last play time for each sfx entry, in real seconds, for the throttle in PlaySFX2D.
    /// </summary>
    float[] sfxTime;

    public GameObject sfx2dObj;
    AudioSource[] sfx2d;
    /// <summary>
    /// Points to the next pooled source to use; it wraps around to 0 after the last source.
    /// </summary>
    int lastSfx2dIndex = 0;

    void Awake() {
        instance = this;
        sfx2d = sfx2dObj.GetComponents<AudioSource>();
        sfxTime = new float[sfx.Length];
    }

    public void PlayMusic(MUSIC clip) {
        AudioClip newClip = musics[(int)clip];

        // Stops a running fade so it can't lower or stop the requested track.
        StopCoroutine("FadeOutMusicProcess");
        // If the same clip is already playing, it keeps playing and only its volume is restored,
        // so the track does not restart.
        if(mainAudio.clip == newClip && mainAudio.isPlaying) {
            mainAudio.volume = 1f;
            return;
        }

        mainAudio.clip = newClip;   
        mainAudio.loop = true;
        mainAudio.volume = 1f;
        mainAudio.Play();
    }

    public void FadeOutMusic() {
        StopCoroutine("FadeOutMusicProcess");
        StartCoroutine("FadeOutMusicProcess");
    }

    IEnumerator FadeOutMusicProcess() {
        while(mainAudio.volume > 0) {
            // At 0.5 volume per second, a fade from full volume takes about two seconds.
            mainAudio.volume -= Time.deltaTime * 0.5f;
            yield return new WaitForEndOfFrame();
        }
        mainAudio.Stop();
        // The volume is reset to 1 so the next PlayMusic starts at full volume.
        mainAudio.volume = 1;
    }

    /// <summary>
    /// Unlike PlaySFX2D, this plays the clip without the 0.1-second throttle.
    /// </summary>
    public void PlaySFX(SFX clip) {
        AudioClip newClip = sfx[(int)clip];
        PlaySFX2DProcess(newClip);
    }

    public void PlaySFX2D(SFX clip){
        int index = (int)clip;
        AudioClip newClip = sfx[index];
        // Repeat calls for the same clip within 0.1 real seconds are dropped. For example, a call
        // at 5.00 s plays, and a second call at 5.05 s does not.
        if (Time.realtimeSinceStartup - sfxTime[index] > 0.1f){
            sfxTime[index] = Time.realtimeSinceStartup;
            PlaySFX2DProcess(newClip);
        }
    }

    void PlaySFX2DProcess(AudioClip clip) {
        sfx2d[lastSfx2dIndex].volume = 1;
        sfx2d[lastSfx2dIndex].PlayOneShot(clip);
        lastSfx2dIndex++;
        // With 3 sources, the index goes 0, 1, 2, 0, so a new clip never cuts off the previous one
        // on the same source.
        lastSfx2dIndex %= sfx2d.Length;
	}
}
