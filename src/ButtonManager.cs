using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * Handle all the buttons in the game.
 * */
public class ButtonManager : MonoBehaviour
{
    private GameManager gm;
    private SoundManager sound_manager;
    private DraggingScript player;
    void Start()
    {
        sound_manager = gameObject.GetComponent<SoundManager>();
        var gm_holders = GameObject.FindGameObjectsWithTag("GameManager");
        if (gm_holders.Length != 0)
            gm = gm_holders[0].GetComponent<GameManager>();
        var player_holders = GameObject.FindGameObjectsWithTag("Player");
        if (player_holders.Length != 0)
            player = player_holders[0].GetComponent<DraggingScript>();
    }


    void Update()
    {
    }

    /**
     * This function handles reseting the game after the player won or lost
     * */
    public void reset()
    {
        // LoadScene takes effect later in the frame, so ReloadScene still runs on the surviving
        // GameManager before the new scene starts.
        SceneManager.LoadScene("1 Level"); //reset Scene
        if (gm != null)
            gm.ReloadScene();
    }
    /**
     * Used in coroutine (ienuremators)
     * This is used to wait for X seconds.
     * */
    IEnumerator wait(float sec)
    {
        yield return new WaitForSeconds(sec);
    }
    public void RestartButton()
    {
        // sound_manager comes from this same object, so a SoundManager must sit beside
        // ButtonManager.
        sound_manager.playSFX(SoundManager.SFX.BUTTON);
        reset();
        sound_manager.startLevel();
    }
}
