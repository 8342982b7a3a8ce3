using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects by name on one source, and holds the source the music plays on.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    /// <summary>
    /// The music source. BGMManager plays on it; UIManager also sets its volume directly.
    /// </summary>
    public AudioSource bgmSource;

    [SerializeField]
    private AudioSource sfxSource;

    /// <summary>
    /// Every sound effect; PlaySFX finds a clip by its name.
    /// </summary>
    [SerializeField]
    private List<AudioClip> sfxClipList = new List<AudioClip>();

    private Dictionary<string, AudioClip> sfxClipDic = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        Instance = this;

        foreach (AudioClip clip in sfxClipList)
        {
            sfxClipDic[clip.name] = clip;
        }
    }

    /// <summary>
    /// Plays the named clip over any sound already playing. Nothing plays while sound effects are
    /// off (SFXStop), or for a name that has no clip.
    /// </summary>
    public void PlaySFX(string name)
    {
        AudioClip clip;
        if (sfxSource.mute || !sfxClipDic.TryGetValue(name, out clip))
            return;

        sfxSource.PlayOneShot(clip);
    }

    public static void PlayButtonClick()
    {
        Instance.PlaySFX("ui_btn_click");
    }

    /// <summary>
    /// Sound effects on (UIManager.SoundOn).
    /// </summary>
    public void SFXStart()
    {
        sfxSource.mute = false;
    }

    /// <summary>
    /// Sound effects off (UIManager.SoundOff): what is playing falls silent and PlaySFX plays
    /// nothing until SFXStart.
    /// </summary>
    public void SFXStop()
    {
        sfxSource.mute = true;
    }
}
