using UnityEngine.SceneManagement;
using UnityEngine;
using TMPro;

/**
 * This class manges a lot of things in the game, such as count of matches the player made during a session,
 * He makes sure that the player dosent see the same shapes twice in a row, switch between modes etc 
 * */
public class GameManager : MonoBehaviour
{
    public enum MODE {SHAPE, NUMBER, COLOR };
    public MODE mode; // current game mode
    public int max_winning_streak = 3; // the amount of times the player should match cards correctly to switch motion
    private CardScript player_card; // the main card the player is players on
    public GameObject win_screen, lose_screen; // windows that popup when the player completes a streak and loses
    private SoundManager sound_manager;
    private ButtonManager button_manager;
    public int winning_streak; // the amount of times the player successfuly completed 
    public TMP_Text stats; // how the player did during the last session
    private bool finished; // have we finished matching current cards? if so, dont update anything
    private string sort_by_number = "רפסמ יפל םיאתהל"; // texts used the in different game modes
    private string sort_by_color = "עבצ יפל םיאתהל";
    private string sort_by_shape = "הרוצ יפל םיאתהל";
    /**
     * Standard awake function, creates links between objects and does some setup of the game
     * Checkout Unity documentation in order to learn more about the diffrent functions in Unity and thier order
     * */
    void Awake()
    {
        // A reloaded level brings its own manager again: the one kept from before stays, this one goes.
        if (GameObject.FindGameObjectsWithTag("GameManager").Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }
        button_manager = gameObject.GetComponent<ButtonManager>();
        sound_manager = gameObject.GetComponent<SoundManager>();
        // The manager survives scene reloads so mode and winning_streak carry over between rounds.
        DontDestroyOnLoad(gameObject);
        finished = false;
        win_screen.SetActive(false);
        lose_screen.SetActive(false);
        // Starts in a random mode; the count of MODE values keeps the range matched to the enum.
        mode = (MODE)Random.Range(0, System.Enum.GetValues(typeof(MODE)).Length);
    }
    /**
     * Switch between game modes.
     * */
    public void SwitchMode()
    {
        MODE previous_mode;
        do
        {
            // Rerolls until the mode differs, so a switch always changes mode; with one MODE value
            // this would never end.
            previous_mode = mode;
            mode = (MODE)Random.Range(0, System.Enum.GetValues(typeof(MODE)).Length);
        } while (mode == previous_mode);

    }
    /**
     * Resets the game manager for the next iteration of the game.
     * */
    public void ReloadScene()
    {
        // Undoes the timeScale 0 set by victory so play resumes after a reload.
        Time.timeScale = 1f;
        finished = false;
        win_screen.SetActive(false);
        lose_screen.SetActive(false);
    }
    /**
     * Called when the player places his card on another card, checks if the current stacking is correct.
     * */
    public void ThisCardIsStackedWith(CardScript last_touched_card)
    {
        // finished stays true until ReloadScene clears it, so only the first stacking per round is
        // scored.
        if (finished) // dont perform two calculations due to double checking, in case of two cards near each other
            return;
        finished = true; 
        // this card should hold the player, since it is the only card with the correct script attached to it.
        var players = GameObject.FindGameObjectsWithTag("Player");
        if(players.Length == 0) // 0 players found, which is impossible since we must have a player for the game to operate
        {
            Debug.Log("cant find players");
            // Debug.Break only pauses in the editor, so execution still reaches players[0] below.
            Debug.Break(); // stop game
        }
        // take the first player we found
        player_card = players[0].GetComponent<CardScript>();
        // checks which mode we are currently in and decides if they are equal
        bool equal = (mode == MODE.SHAPE && last_touched_card.shape_num == player_card.shape_num)
            || (mode == MODE.NUMBER && last_touched_card.number_of_shapes == player_card.number_of_shapes)
            || (mode == MODE.COLOR && last_touched_card.color_num == player_card.color_num);
        if (equal)
            win();
        else
            lose();

    }
    /* reset the card the player is currently holding*/
    private void ResetPlayer()
    {
        button_manager.reset();
    }
    /**
     * Makes all the wining calculations
     * */
    void win()
    {
        sound_manager.playSFX(SoundManager.SFX.WIN);
        winning_streak++; // update winning_streak count
        // With max_winning_streak 3, the third correct match in a row shows the win screen and
        // resets the count to 0.
        if (winning_streak >= max_winning_streak) // did we finish this session?
        {
            winning_streak = 0;
            victory();
        }
        else
        {
            ResetPlayer();
        }
    }
    /**
     * If this is the case the player is done playing 
     * We want to freeze the time in game, show the win screen and show a hint about how we want the card to look for the next session
     * */
    void victory()
    {
        // Reset comes before freezing time, so the scene reload is already queued when timeScale
        // drops to 0.
        ResetPlayer();
        Time.timeScale = 0f; // stop game
        win_screen.SetActive(true);
        // The hint shown is for the mode just completed, since SwitchMode runs after it.
        switch (mode)
        {
            case MODE.COLOR: stats.text = sort_by_color; break;
            case MODE.SHAPE: stats.text = sort_by_shape; break;
            case MODE.NUMBER: stats.text = sort_by_number; break;
        }
        // switch game modes
        SwitchMode();
    }
    /**
     * Playes losing SFX and resets the player and winning streak
     * **/
    void lose()
    {
        sound_manager.playSFX(SoundManager.SFX.FAIL);
        winning_streak = 0;
        ResetPlayer();
    }
}
