using UnityEngine;

/// <summary>
/// Plays the sound effects through an AudioSource on this object while the "useSound" flag kept
/// by SoundManager is on (1).
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private AudioClip generalConfirmSFX;
    [SerializeField]
    private AudioClip generalReleaseDragSFX;
    [SerializeField]
    private AudioClip readyGoSFX;
    [SerializeField]
    private AudioClip winningAnimationSFX;
    [SerializeField]
    private AudioClip getCrystalSFX;
    [SerializeField]
    private AudioClip clickCommandSFX;
    [SerializeField]
    private AudioClip releaseCommandSFX;

    private AudioSource audioSource;

    public void PlayGeneralConfirmSFX()
    {
        PlaySFX(generalConfirmSFX);
    }

    public void PlayGeneralReleaseDragSFX()
    {
        PlaySFX(generalReleaseDragSFX);
    }

    public void PlayReadyGo()
    {
        PlaySFX(readyGoSFX);
    }

    public void PlayWinningAnimation()
    {
        PlaySFX(winningAnimationSFX);
    }

    public void PlayGetCrystalSound()
    {
        PlaySFX(getCrystalSFX);
    }

    public void PlayClickCommand()
    {
        PlaySFX(clickCommandSFX);
    }

    public void PlayReleaseCommand()
    {
        PlaySFX(releaseCommandSFX);
    }

    /// <summary>
    /// Effects overlap instead of cutting each other off. Nothing plays while sound is off or
    /// when no clip has been assigned.
    /// </summary>
    private void PlaySFX(AudioClip clip)
    {
        if (clip == null || PlayerPrefs.GetInt("useSound") == 0)
        {
            return;
        }

        if (audioSource == null)
        {
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }
        audioSource.PlayOneShot(clip);
    }
}
