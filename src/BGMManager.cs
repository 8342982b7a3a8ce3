using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music tracks by name on AudioManager's bgmSource, and pauses and resumes them.
/// </summary>
public class BGMManager : MonoBehaviour
{
    public static BGMManager Instance;

    [SerializeField]
    private List<AudioClip> bgmClipList = new List<AudioClip>();

    /// <summary>
    /// True only while PauseBGM has paused music that was playing.
    /// </summary>
    private bool isPaused;

    /// <summary>
    /// The music source's volume: GameOver lowers it to 0.1 and later screens set 0.6 again.
    /// </summary>
    public float masterVolume
    {
        get { return AudioManager.Instance.bgmSource.volume; }
        set { AudioManager.Instance.bgmSource.volume = value; }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Starts the named track from its beginning. A track that is already playing goes on.
    /// </summary>
    public void PlayBGM(string name)
    {
        AudioSource source = AudioManager.Instance.bgmSource;
        isPaused = false;

        if (source.isPlaying && source.clip != null && source.clip.name == name)
            return;

        source.clip = bgmClipList.Find(clip => clip.name == name);
        source.Play();
    }

    public void PauseBGM()
    {
        AudioSource source = AudioManager.Instance.bgmSource;
        if (source.isPlaying)
        {
            source.Pause();
            isPaused = true;
        }
    }

    /// <summary>
    /// Resumes music that PauseBGM paused, and returns true. Returns false when nothing was
    /// paused, so the caller starts a track itself.
    /// </summary>
    public bool UnPauseBGM()
    {
        if (!isPaused)
            return false;

        isPaused = false;
        AudioManager.Instance.bgmSource.UnPause();
        return true;
    }
}
