/**
 * The example plays the engine's part: it builds what the scenes would hold, sends the engine's
 * messages each frame, and turns typed commands into mouse and button input.
 * */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part in one place: Start builds the level, Command turns typed words into
/// messages and frames, State reads the result back as one line, and Quit closes the way the engine
/// does.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each Frame sleeps this long and moves coroutines on by it times the time scale, so "wait
    /// 0.2" runs round(0.2 × 60) = 12 frames.
    /// </summary>
    private const float frame_time = 1f / 60f;
    /// <summary>
    /// Kept between frames so that only a change in contact sends a message; Load clears it because
    /// the cards it held are gone.
    /// </summary>
    private static readonly HashSet<GameObject> touching = new HashSet<GameObject>(); // cards the Player card touches

    public static void Main()
    {
        Console.WriteLine(Start());
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Command(line));
        // Reached on "quit" or at the end of input alike, so muting is saved either way.
        Quit();
    }

    /**
     * Starts the game anew, dropping what an earlier start left.
     * @return the line that lists the four cards
     * */
    public static string Start()
    {
        // Floats print and parse with a dot everywhere, so "drag 1.5 0" reads the same and the
        // music shows as "0.7".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Clears the objects DontDestroyOnLoad kept too, which Load alone would leave, so an
        // earlier manager cannot survive a new start.
        GameObject.all.Clear();
        // An earlier game may have left time stopped at 0 on its win screen.
        Time.timeScale = 1f;
        PlayerPrefs.Reload();
        Load();
        // Objects without a CardScript drop out, and creation order lists the four cards left to
        // right.
        var cards = GameObject.all.Select(o => o.GetComponent<CardScript>()).Where(c => c != null && c.gameObject != Player());
        return "cards: " + string.Join(", ", cards.Select(Describe));
    }

    /**
     * Carries out one typed command.
     * @return the state line, or the list of commands for anything else
     * */
    public static string Command(string line)
    {
        // Extra spaces are allowed; words are matched case by case.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var manager = Manager();
        if (words.Length == 3 && words[0] == "drag" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        {
            var player = Player();
            player.SendMessage("OnMouseDown");
            Input.mousePosition = new Vector3(x, y, 0f);
            // Contacts are checked before Update in each frame, so where Update moves the card in
            // the first frame is only tested for contact in the second.
            Frame();
            Frame();
            player.SendMessage("OnMouseUp");
            Frame();
        }
        else if (words.Length == 1 && words[0] == "restart")
        {
            manager.GetComponent<ButtonManager>().RestartButton();
            // One frame lets a scene load asked for by the button happen at that frame's end.
            Frame();
        }
        else if (words.Length == 1 && words[0] == "mute")
        {
            manager.GetComponent<SoundManager>().MuteUnMute();
            Frame();
        }
        else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
        {
            // Zero or negative seconds run no frame; "wait 1" runs 60.
            for (int i = 0; i < Math.Round(seconds / frame_time); i++)
                Frame();
        }
        else
            return "commands: drag X Y, restart, mute, wait S, quit";
        return State();
    }

    public static string State()
    {
        var gm = Manager().GetComponent<GameManager>();
        var sound = gm.GetComponent<SoundManager>();
        // A sound is named while its clip lasts in real time, so one can still show as playing
        // after time is stopped.
        var sources = new Dictionary<string, AudioSource> { { "fail", sound.fail_SFX }, { "win", sound.win_SFX }, { "click", sound.button_click_SFX } };
        var playing = string.Join(" ", sources.Where(s => s.Value.isPlaying).Select(s => s.Key));
        return "mode " + gm.mode + ", streak " + gm.winning_streak + ", card " + Describe(Player().GetComponent<CardScript>())
            + ", music " + gm.GetComponent<AudioSource>().volume + ", playing " + (playing == "" ? "none" : playing)
            + ", win screen " + (gm.win_screen.activeSelf ? "shown" : "hidden") + ", hint \"" + gm.stats.text + "\", time scale " + Time.timeScale;
    }

    /**
     * Closes the game correctly, as the engine does on quitting: OnApplicationQuit to every object, then PlayerPrefs saved.
     * */
    public static void Quit()
    {
        // Copied first, since handlers may make or destroy objects during the loop; saving comes
        // after so values set in OnApplicationQuit are written.
        foreach (var o in GameObject.all.ToList())
            o.SendMessage("OnApplicationQuit");
        PlayerPrefs.Save();
    }

    public static GameObject Player()
    {
        // With no active object tagged Player, indexing the empty array throws.
        return GameObject.FindGameObjectsWithTag("Player")[0];
    }

    private static GameObject Manager()
    {
        return GameObject.FindGameObjectsWithTag("GameManager")[0];
    }

    private static string Describe(CardScript card)
    {
        var position = card.transform.position;
        // Card 1 gives "2 SQUARE RED at -2 3".
        return card.number_of_shapes + " " + (CardScript.SHAPE)card.shape_num + " " + (CardScript.COLOR)card.color_num + " at " + position.x + " " + position.y;
    }

    /**
     * One frame: contacts, then Update to every object, then coroutines, then a scene load asked for.
     * */
    private static void Frame()
    {
        // Sleeping in real time lets sounds, timed in real seconds, end as frames pass.
        Thread.Sleep(TimeSpan.FromSeconds(frame_time));
        var player = Player();
        foreach (var card in GameObject.all.Where(o => o != player && o.GetComponent<CardScript>() != null).ToList())
        {
            var gap = card.transform.position - player.transform.position;
            // Both gaps must be strictly under the limits: the Player card at (1.5, 0) against a
            // card at (2, 3) has a y gap of exactly 3, so it touches nothing.
            bool touches = Math.Abs(gap.x) < 2f && Math.Abs(gap.y) < 3f;
            if (touches == touching.Contains(card))
                continue;
            if (touches)
                touching.Add(card);
            else
                touching.Remove(card);
            player.SendMessage(touches ? "OnCollisionEnter" : "OnCollisionExit", new Collision { gameObject = card });
        }
        foreach (var o in GameObject.all.ToList())
            o.SendMessage("Update");
        // Scaled game time, so coroutines stand still while the time scale is 0.
        MonoBehaviour.StepCoroutines(frame_time * Time.timeScale);
        if (SceneManager.requested != null)
            Load();
    }

    /**
     * Loads "1 Level": every object that DontDestroyOnLoad does not keep goes, and the level, its manager too, is built again.
     * */
    private static void Load()
    {
        // Cleared before waking, so a load asked for during Awake or Start waits for the next
        // frame.
        SceneManager.requested = null;
        GameObject.all.RemoveAll(o => !o.keptOnLoad);
        touching.Clear();
        // Survivors come first in the list and new objects are appended, so Skip(first) leaves out
        // kept objects, which get no second Awake or Start.
        int first = GameObject.all.Count;
        BuildLevel();
        Wake(GameObject.all.Skip(first).ToList());
    }

    /**
     * Awake goes to all the objects just made, then Start to all that Awake did not destroy.
     * */
    private static void Wake(List<GameObject> made)
    {
        foreach (var o in made)
            o.SendMessage("Awake");
        // An object destroyed during Awake, such as a second manager, gets no Start.
        foreach (var o in made.Where(GameObject.all.Contains))
            o.SendMessage("Start");
    }

    private static void BuildManager()
    {
        var manager = new GameObject { tag = "GameManager" };
        var gm = manager.AddComponent<GameManager>();
        manager.AddComponent<ButtonManager>();
        var sound = manager.AddComponent<SoundManager>();
        // The manager's own AudioSource is the music: the three effects sit on children, so
        // GetComponent finds this one.
        manager.AddComponent<AudioSource>();
        gm.win_screen = Child(manager);
        gm.lose_screen = Child(manager);
        gm.stats = Child(gm.win_screen).AddComponent<TMP_Text>();
        sound.fail_SFX = Sound(manager);
        sound.win_SFX = Sound(manager);
        sound.button_click_SFX = Sound(manager);
    }

    private static void BuildLevel()
    {
        BuildManager();
        var camera = new GameObject { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Four cards at x = -6, -2, 2, 6 and y = 3; card i holds i + 1 shapes, shape i and colour
        // i.
        for (int i = 0; i < 4; i++)
        {
            var card = Card(-6f + 4f * i, 3f);
            card.number_of_shapes = i + 1;
            card.shape_num = i;
            card.color_num = i;
        }
        var player = Card(0f, -3f);
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<Rigidbody>();
        var dragging = player.gameObject.AddComponent<DraggingScript>();
        dragging.not_picked_sprite = Child(player.gameObject);
        dragging.picked_sprite = Child(player.gameObject);
        // Only the not-picked sprite shows until the card is picked up.
        dragging.picked_sprite.SetActive(false);
        // Prefab n has n renderer children, so a copy of it shows n shapes.
        player.one_shape_card = Prefab(1);
        player.two_shape_card = Prefab(2);
        player.three_shape_card = Prefab(3);
        player.four_shape_card = Prefab(4);
        player.shapes = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        player.colors = new[] { new Color(1f, 0.9f, 0f, 0f), new Color(0.9f, 0f, 0f, 0f), new Color(0f, 0.7f, 0f, 0f), new Color(1f, 0.4f, 0.7f, 0f) };
    }

    private static CardScript Card(float x, float y)
    {
        var card = new GameObject();
        card.transform.position = new Vector3(x, y, 0f);
        return card.AddComponent<CardScript>();
    }

    private static GameObject Prefab(int shapes)
    {
        var prefab = new GameObject();
        for (int i = 0; i < shapes; i++)
            Child(prefab).AddComponent<SpriteRenderer>();
        return prefab;
    }

    private static GameObject Child(GameObject parent)
    {
        var child = new GameObject();
        // Made at the origin, it keeps that world position when parented.
        child.transform.parent = parent.transform;
        return child;
    }

    private static AudioSource Sound(GameObject parent)
    {
        var source = Child(parent).AddComponent<AudioSource>();
        // Half a second, so a sound counts as playing for 0.5 real seconds after Play.
        source.clip = new AudioClip { length = 0.5f };
        return source;
    }
}
