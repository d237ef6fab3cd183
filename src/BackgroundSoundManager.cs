using UnityEngine;

/// <summary>
/// Plays the looping background music through an AudioSource on this object while the
/// "useMusic" flag kept by SoundManager is on (1).
/// </summary>
public class BackgroundSoundManager : Singleton<BackgroundSoundManager>
{
    [SerializeField]
    private AudioClip backgroundMusic;

    private AudioSource audioSource;

    public void StartBackgroundSoundManager()
    {
        PlayBackgroundMusic();
    }

    /// <summary>
    /// Does nothing while music is off or already playing, so the music is not restarted when a
    /// scene calls this again.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        if (PlayerPrefs.GetInt("useMusic") == 0)
        {
            return;
        }

        AudioSource source = GetAudioSource();
        if (source.isPlaying)
        {
            return;
        }
        source.clip = backgroundMusic;
        source.loop = true;
        source.Play();
    }

    public void StopMusic()
    {
        GetAudioSource().Stop();
    }

    private AudioSource GetAudioSource()
    {
        if (audioSource == null)
        {
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }
        return audioSource;
    }
}
