using UnityEngine;

/// <summary>
/// Plays the game's sounds: effects once on their own source, the background music looping on another.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource bgmSource;
    public AudioSource effectSource;

    public AudioClip bgmClip;
    public AudioClip stageMoveClip;
    public AudioClip winClip;
    public AudioClip uiClip;

    public void PlayStageMoveClip()
    {
        effectSource.PlayOneShot(stageMoveClip);
    }

    public void PlayWinClip()
    {
        effectSource.PlayOneShot(winClip);
    }

    public void PlayUIClip()
    {
        effectSource.PlayOneShot(uiClip);
    }

    public void PlayBGM()
    {
        bgmSource.clip = bgmClip;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    public void Stop()
    {
        bgmSource.Stop();
    }
}
