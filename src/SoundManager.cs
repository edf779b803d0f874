using UnityEngine;

/// <summary>
/// Plays BGM on one source and effects on a pool of sources; on/off settings come from non-secure
/// prefs, default on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    #region Field
    public static SoundManager instance = null;

    public AudioSource[] SFXSources;
    public AudioSource BGMSource;

    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;

    string lastPlayedBackgroundFileName = "";

    public string buttonSoundFileName;
    #endregion

    #region Unity Methods

    void Awake()
    {
        // singleton
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        // set sound option
        if (SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_BGM, true))
        {
            EnableBGM();
        }
        else
        {
            DisableBGM();
        }

        if (SecurityPlayerPrefs.GetNonSecBool(SecurityPlayerPrefs.Keys.IS_ENABLE_SFX, true))
        {
            EnableSFX();
        }
        else
        {
            DisableSFX();
        }
    }

    #endregion

    #region Public Methods
    public void EnableBGM()
    {
        BGMSource.enabled = true;
        BGMSource.volume = 1f;
        BGMSource.mute = false;
    }
    public void DisableBGM()
    {
        BGMSource.volume = 0f;
        BGMSource.mute = true;
        BGMSource.enabled = false;
    }
    public void EnableSFX()
    {
        for (int i = 0; i < SFXSources.Length; i++)
        {
            SFXSources[i].enabled = true;
            SFXSources[i].volume = 1f;
            SFXSources[i].mute = false;
        }
    }
    public void DisableSFX()
    {
        for (int i = 0; i < SFXSources.Length; i++)
        {
            SFXSources[i].volume = 0f;
            SFXSources[i].mute = true;
            SFXSources[i].enabled = false;
        }
    }



    public void PlayBackground(AudioClip clip)
    {
        // Compares by clip name, so playing the same clip again does not restart it. The clip is
        // kept while the source is off, so enabling it plays the track of the current screen.
        if (!lastPlayedBackgroundFileName.Equals(clip.name))
        {
            lastPlayedBackgroundFileName = clip.name;

            BGMSource.clip = clip;
            PlayBackground();
        }
    }

    public void PlayBackground()
    {
        if (!BGMSource.enabled)
        {
            return;
        }

        BGMSource.Play();
    }

    public void StopBackground()
    {
        BGMSource.Stop();
        // Clearing the name lets the next PlayBackground call with the same clip start it again.
        lastPlayedBackgroundFileName = "";
    }

    public void PlaySingle(AudioClip clip)
    {
        int index = 0;
        if (!SFXSources[index].enabled)
        {
            return;
        }

        for (int i = 0; i < SFXSources.Length; i++)
        {
            // A clip already playing on any source is not started a second time.
            if (SFXSources[i].isPlaying && clip.name.Equals(SFXSources[i].clip.name))
            {
                return;
            }
        }

        // If every source is busy, index stays 0 and source 0 is cut off by the new clip.
        for (int i = 0; i < SFXSources.Length; i++)
        {
            if (!SFXSources[i].isPlaying)
            {
                index = i;
                break;
            }
        }

        SFXSources[index].clip = clip;
        // RandomizeSfx may have left a random pitch on this source.
        SFXSources[index].pitch = 1f;
        SFXSources[index].Play();
    }

    /// <summary>
    /// Plays a randomly chosen clip with a random pitch on the given source.
    /// </summary>
    /// <param name="index">Index of the effect source to play on.</param>
    /// <param name="clips">Audio clips to choose from.</param>
    public void RandomizeSfx(int index, params AudioClip[] clips)
    {
        //Generate a random number between 0 and the length of our array of clips passed in.
        int randomIndex = Random.Range(0, clips.Length);

        //Choose a random pitch to play back our clip at between our high and low pitch ranges.
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        //Set the pitch of the audio source to the randomly chosen pitch.
        SFXSources[index].pitch = randomPitch;

        //Set the clip to the clip at our randomly chosen index.
        SFXSources[index].clip = clips[randomIndex];

        //Play the clip.
        SFXSources[index].Play();
    }

    public void PlayButton()
    {
        PlaySingle(GameData.instance.AudioClipFileDic[buttonSoundFileName]);
    }

    public void PlaySingleShake(string audioClipFileName)
    {
        PlaySingle(GameData.instance.AudioClipFileDic[audioClipFileName]);
        Util.Vibe();
    }
    #endregion
}
