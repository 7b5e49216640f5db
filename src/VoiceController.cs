/*
 * Picks the announcer clip for each game event. Every getter starts from the current
 * localization's voice set. Depending on game mode, a getter may swap in the medal set's or the
 * stage set group's voices. Many getters then give announcer setting 1 the final say, drawing from
 * the localization's second voice set. Other code reaches the single instance through the static
 * _controller that Awake assigns.
 */
using UnityEngine;

public class VoiceController : MonoBehaviour
{
    public static VoiceController _controller;

    private void Awake()
    {
        // Whichever instance wakes last becomes the one every caller uses.
        _controller = this;
    }

    /// <summary>
    /// Shuffle uses the shuffle start clip and also writes it into the main menu's voice source.
    /// Other modes prefer a non-null stage set clip. The announcer setting is not consulted here.
    /// </summary>
    public AudioClip GetGameStartSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxGameStart;
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            clip = MainMenu._menu._voiceSource.clip = LocalizationController._currentLocalization._voiceSfx._sfxShuffleStart;
        }
        else if (GameController._controller._stageSetGroup._voiceSfx?._sfxGameStart != null)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxGameStart;
        }
        return clip;
    }

    /// <summary>
    /// The announcer comes from the caller, not the settings. Any value other than 1 gives the
    /// first fallout clip of the default set; there is no random pick.
    /// </summary>
    public AudioClip GetMenuFalloutSound(int announcer)
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxFallout[0];
        if (announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxFallout[0];
        }

        return clip;
    }
    
    /// <summary>
    /// Speedrun may draw from the medal set, and other modes except Shuffle may draw from the stage
    /// set group. An override applies only when its array exists and is non-empty, because a null
    /// array makes the lifted comparison with 0 false. Shuffle always keeps the localization clip.
    /// </summary>
    public AudioClip GetReadySound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxReady.GetRandom();
        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            if (GameController._controller._medalSet._voiceSfx?._sfxReady?.Length > 0)
            {
                clip = GameController._controller._medalSet._voiceSfx._sfxReady.GetRandom();
            }
        }
        else if (GameController._controller._gameMode != GameMode.Shuffle && GameController._controller._stageSetGroup._voiceSfx?._sfxReady?.Length > 0)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxReady.GetRandom();
        }

        // Announcer 1 replaces every earlier choice, including medal and stage set clips.
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxReady.GetRandom();
        }

        return clip;
    }

    /// <summary>
    /// Same precedence as GetReadySound, applied to the go clips.
    /// </summary>
    public AudioClip GetGoSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxGo.GetRandom();
        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            if (GameController._controller._medalSet._voiceSfx?._sfxGo?.Length > 0)
            {
                clip = GameController._controller._medalSet._voiceSfx._sfxGo.GetRandom();
            }
        }
        else if (GameController._controller._gameMode != GameMode.Shuffle && GameController._controller._stageSetGroup._voiceSfx?._sfxGo?.Length > 0)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxGo.GetRandom();
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxGo.GetRandom();
        }

        return clip;
    }

    /// <summary>
    /// Same precedence as GetReadySound, applied to the goal clips.
    /// </summary>
    public AudioClip GetGoalSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxGoal.GetRandom();
        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            if (GameController._controller._medalSet._voiceSfx?._sfxGoal?.Length > 0)
            {
                clip = GameController._controller._medalSet._voiceSfx._sfxGoal.GetRandom();
            }
        }
        else if (GameController._controller._gameMode != GameMode.Shuffle && GameController._controller._stageSetGroup._voiceSfx?._sfxGoal?.Length > 0)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxGoal.GetRandom();
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxGoal.GetRandom();
        }

        return clip;
    }

    /// <summary>
    /// Same precedence as GetReadySound, but with a random clip from the whole fallout array,
    /// unlike GetMenuFalloutSound.
    /// </summary>
    public AudioClip GetFalloutSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxFallout.GetRandom();
        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            if (GameController._controller._medalSet._voiceSfx?._sfxFallout?.Length > 0)
            {
                clip = GameController._controller._medalSet._voiceSfx._sfxFallout.GetRandom();
            }
        }
        else if (GameController._controller._gameMode != GameMode.Shuffle && GameController._controller._stageSetGroup._voiceSfx?._sfxFallout?.Length > 0)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxFallout.GetRandom();
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxFallout.GetRandom();
        }
        
        return clip;
    }

    /// <summary>
    /// The time warnings take a single clip, not a random pick. A non-null stage set clip overrides
    /// the default in every mode, Shuffle included, and announcer 1 still wins over both.
    /// </summary>
    public AudioClip GetTwoMinutesSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxTwoMinutes;
        if (GameController._controller._stageSetGroup._voiceSfx?._sfxTwoMinutes != null)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxTwoMinutes;
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxTwoMinutes;
        }

        return clip;
    }

    public AudioClip GetOneMinuteSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxOneMinute;
        if (GameController._controller._stageSetGroup._voiceSfx?._sfxOneMinute != null)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxOneMinute;
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxOneMinute;
        }

        return clip;
    }

    /// <summary>
    /// Same two-step override as GetTwoMinutesSound.
    /// </summary>
    public AudioClip GetThirtySecondsSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxThirtySeconds;
        if (GameController._controller._stageSetGroup._voiceSfx?._sfxThirtySeconds != null)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxThirtySeconds;
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxThirtySeconds;
        }

        return clip;
    }

    /// <summary>
    /// Same two-step override as GetTwoMinutesSound.
    /// </summary>
    public AudioClip GetTimeOverSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxTimeOver;
        if (GameController._controller._stageSetGroup._voiceSfx?._sfxTimeOver != null)
        {
            clip = GameController._controller._stageSetGroup._voiceSfx._sfxTimeOver;
        }

        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxTimeOver;
        }

        return clip;
    }

    /// <summary>
    /// The lives clips have no stage set override; only the announcer setting changes them.
    /// </summary>
    public AudioClip GetTenLivesLeftSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxTenLivesLeft;
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxTenLivesLeft;
        }

        return clip;
    }

    public AudioClip GetFiveLivesLeftSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxFiveLivesLeft;
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxFiveLivesLeft;
        }

        return clip;
    }

    public AudioClip GetOneLifeLeftSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxOneLifeLeft;
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxOneLifeLeft;
        }

        return clip;
    }

    /// <summary>
    /// Same announcer-only choice as the other lives clips.
    /// </summary>
    public AudioClip GetOutOfLivesSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxOutOfLives;
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            clip = LocalizationController._currentLocalization._brianVoiceSfx._sfxOutOfLives;
        }

        return clip;
    }

    /// <summary>
    /// The closing clips skip the announcer check. In Shuffle they always use the localization
    /// clip; elsewhere a non-null stage set clip replaces it.
    /// </summary>
    public AudioClip GetCongratulationsSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxCongratulations;
        if (GameController._controller._gameMode != GameMode.Shuffle)
        {
            if (GameController._controller._stageSetGroup._voiceSfx?._sfxCongratulations != null)
            {
                clip = GameController._controller._stageSetGroup._voiceSfx._sfxCongratulations;
            }
        }

        return clip;
    }

    /// <summary>
    /// Same rule as GetCongratulationsSound.
    /// </summary>
    public AudioClip GetGameOverSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxGameOver;
        if (GameController._controller._gameMode != GameMode.Shuffle)
        {
            if (GameController._controller._stageSetGroup._voiceSfx?._sfxGameOver != null)
            {
                clip = GameController._controller._stageSetGroup._voiceSfx._sfxGameOver;
            }
        }

        return clip;
    }

    /// <summary>
    /// Same rule as GetCongratulationsSound.
    /// </summary>
    public AudioClip GetThanksSound()
    {
        AudioClip clip = LocalizationController._currentLocalization._voiceSfx._sfxThanksForPlaying;
        if (GameController._controller._gameMode != GameMode.Shuffle)
        {
            if (GameController._controller._stageSetGroup._voiceSfx?._sfxThanksForPlaying != null)
            {
                clip = GameController._controller._stageSetGroup._voiceSfx._sfxThanksForPlaying;
            }
        }

        return clip;
    }
}
