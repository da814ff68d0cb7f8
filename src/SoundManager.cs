using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/**
 * SoundManager plays SFX and Background music during the game 
 * */
public class SoundManager : MonoBehaviour
{
    private AudioSource background_music;  // background music
    public AudioSource fail_SFX, win_SFX, button_click_SFX; // other SFX that are being played in tndividual cases
    [SerializeField] private bool is_muted; // mute control
    [SerializeField] private float max_volume_lvl = 0.7f; // the max volume allowed for music to reach in the game
    private float last_click; // time of last button click
    private float time_between_clicks = 0.05f; // tiem until the next click on the mute button is considered valid
    public enum SFX {BUTTON, FAIL, WIN}; // SFX types

    /**
     * Checks if enough time has passed since last click
     * @eturn true if enough time has passed, false otherwise
     * */
    private bool EnoughTimePassed()
    {
        float current_time = Time.realtimeSinceStartup;
        // With 0.05 seconds, a second click 0.03 seconds after the first is dropped.
        if (current_time - last_click < time_between_clicks)
            return false;
        // Accepted clicks record their time here, so MuteUnMute's own update of last_click repeats
        // this.
        last_click = Time.realtimeSinceStartup;
        return true;
    }
    /**
     * Standard Start function in Unity, initializes the muted states and volume levels of the game's music.
     * */
    void Start()
    {
        // The background music must be an AudioSource on this same object.
        background_music = GetComponent<AudioSource>();
        background_music.volume = max_volume_lvl;
        fail_SFX.volume = max_volume_lvl;
        win_SFX.volume = max_volume_lvl;
        // The saved mute state is only read when closed_currectly is 1; otherwise sound starts
        // unmuted.
        if (PlayerPrefs.GetInt("closed_currectly") == 1)
        {
            is_muted = PlayerPrefs.GetInt("is_muted") == 1;
        }
        else { is_muted = false; /* must always be initialized to some value  */}
        if (is_muted) 
        {
            background_music.volume = 0f;
        }
        else background_music.volume = max_volume_lvl;

    }
    /**
     * Standard OnApplicationQuit function in Unity, called when the game closes correctly,
     * so the saved mute state is used in the next run.
     * */
    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("closed_currectly", 1);
    }
    /**
     * Plays/Mutes all the SFX during the game
     * */
    public void MuteUnMute()
    {
        if (!EnoughTimePassed())
            return;
        // update last_click to current time 
        last_click = Time.realtimeSinceStartup;
        // save new mute state in PlayerPrefs, which will be used later in the next run
        if (is_muted)
            PlayerPrefs.SetInt("is_muted", 0);
        else PlayerPrefs.SetInt("is_muted", 1);
        is_muted = !is_muted;
        if (is_muted)
            background_music.volume = 0f;
        else background_music.volume = max_volume_lvl;


    }
    /**
     * Plays some SFX
     * @param fx takes in what type of sfx we want to play at the moment
     * */
    public void playSFX(SFX fx)
    {
        if (is_muted)
            return;
        switch (fx)
        {
            case SFX.BUTTON: button_click_SFX.Play(); break;
            case SFX.FAIL: playAudioSourceAndMuteBackgroundMusic(fail_SFX); break;
            case SFX.WIN: playAudioSourceAndMuteBackgroundMusic(win_SFX); break;
            default: break;
        }
    }
    /**
     * muted background music from begining to end, then unmutes it again
     * @param a The AudioSource we want to play during that muteing process
     * */
    private void playAudioSourceAndMuteBackgroundMusic(AudioSource a)
    {
        StartCoroutine(play(a));
    }
    /**
     * Used to initialize things in the new iteration of the game.
     * */
    public void startLevel()
    {
        // Stops a running play coroutine so it cannot restore the volume later in a new level.
        StopAllCoroutines();
        if (is_muted)
            background_music.volume = 0f;
        else background_music.volume = max_volume_lvl;
    }
    /** 
     * The coroutine that mutes background music and plays sfx
     * @param a the audio source to play
     * */
    IEnumerator play(AudioSource a)
    {
        // Muting after the coroutine began does not stop it; the music volume is restored when the
        // clip ends unless now muted.
        if (is_muted)
            yield break;
        background_music.volume = 0f;
        a.Play();
        // Polls every 0.1 seconds, so the music can come back up to 0.1 seconds after the clip
        // ends.
        do 
        {
            yield return new WaitForSeconds(0.1f);
        }
        while (a.isPlaying);
        // finished playing the audioSource, un-mute
        if (!is_muted)
            background_music.volume = max_volume_lvl;
    }
}
