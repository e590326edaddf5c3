/*
 * Plays background music and sound effects through two AudioSources on one object. Instance
 * creates that object the first time it is asked for and keeps it across scene loads. Clips are
 * loaded by path through ResourceManager's cache. Effects normally overlap through PlayOneShot,
 * while the stop-other path replaces the effect source's current clip.
 */
using UnityEngine;

/// <summary>
/// Background music and sound effects, played on a persistent object made on first use.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager mInstance;
    public static AudioManager Instance
    {
        get
        {
            // Both sources are added here before anything can play, so the play methods may use
            // them without checks.
            if (mInstance == null)
            {
                var go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AudioManager>();
                mInstance.mBgSource = go.AddComponent<AudioSource>();
                mInstance.mSoundSource = go.AddComponent<AudioSource>();
            }
            return mInstance;
        }
    }

    private AudioSource mBgSource;
    private AudioSource mSoundSource;

    public void PlaySound(string path)
    {
        PlaySound(path, false, 1f);
    }

    /// <summary>
    /// isStopOther stops the effect that is playing first; otherwise the sound plays over it.
    /// </summary>
    public void PlaySound(string path, bool isStopOther, float volume)
    {
        AudioClip clip = ResourceManager.Instance.LoadResource<AudioClip>(path);
        // A missing clip makes the call do nothing, so a wrong path stays silent.
        if (clip == null)
        {
            return;
        }
        if (isStopOther)
        {
            mSoundSource.Stop();
            mSoundSource.clip = clip;
            mSoundSource.volume = volume;
            mSoundSource.Play();
        }
        else
        {
            mSoundSource.PlayOneShot(clip, volume);
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip != null)
        {
            mSoundSource.PlayOneShot(clip, 1f);
        }
    }

    public void PlayBgMusic(string path, bool loop, float volume)
    {
        mBgSource.Stop();
        mBgSource.clip = ResourceManager.Instance.LoadResource<AudioClip>(path);
        mBgSource.loop = loop;
        mBgSource.volume = volume;
        mBgSource.Play();
    }

    public void StopBgMusic()
    {
        mBgSource.Stop();
    }
}
