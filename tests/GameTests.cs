using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its objects in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/**
 * The jobs, each tried through the example's start and commands, then the rules they rest on.
 * */
public class GameTests
{
    private static readonly string[] modes = { "SHAPE", "NUMBER", "COLOR" };

    /** Reads one field of a state line, such as "mode" or "music". */
    private static string Field(string state, string name)
    {
        return state.Split(", ").First(part => part.StartsWith(name + " ")).Substring(name.Length + 1);
    }

    /**
     * The x of the card that the Player card matches in the current mode, or of one it doesn't.
     * Card i holds i + 1 shapes, shape i and colour i.
     * */
    private static string Target(string state, bool match)
    {
        var card = Field(state, "card").Split(' ');
        int mode = Array.IndexOf(modes, Field(state, "mode"));
        int i = mode == 0 ? (int)Enum.Parse<CardScript.SHAPE>(card[1]) : mode == 1 ? int.Parse(card[0]) - 1 : (int)Enum.Parse<CardScript.COLOR>(card[2]);
        if (!match)
            i = (i + 1) % 4;
        return "drag " + (-6 + 4 * i) + " 3";
    }

    private static string Stack(bool match)
    {
        return Program.Command(Target(Program.State(), match));
    }

    [Fact]
    public void DealsThePlayerCardAtRandom()
    {
        Assert.Equal("cards: 1 CIRCLE YELLOW at -6 3, 2 SQUARE RED at -2 3, 3 STAR GREEN at 2 3, 4 TRIANGLE PINK at 6 3", Program.Start());
        var card = Program.Player().GetComponent<CardScript>();
        Assert.InRange(card.number_of_shapes, 1, 4);
        var copy = card.transform.Cast<Transform>().Last();
        Assert.Equal(card.number_of_shapes, copy.Cast<Transform>().Count());
        foreach (Transform shape in copy)
        {
            var renderer = shape.GetComponent<SpriteRenderer>();
            Assert.Same(card.shapes[card.shape_num], renderer.sprite);
            Assert.Equal(card.colors[card.color_num], renderer.color);
            Assert.Equal(1f, renderer.color.a);
        }
        var dealt = Enumerable.Range(0, 30).Select(_ => { Program.Start(); return Program.State(); }).ToList();
        Assert.Equal(3, dealt.Select(state => Field(state, "mode")).Distinct().Count());
        Assert.True(dealt.Select(state => Field(state, "card")).Distinct().Count() > 1);
    }

    [Fact]
    public void DraggingOntoNoCardScoresNothing()
    {
        Program.Start();
        var dragging = Program.Player().GetComponent<DraggingScript>();
        Program.Player().SendMessage("OnMouseDown");
        Assert.True(dragging.picked_sprite.activeSelf);
        string card = Field(Program.State(), "card").Split(" at ")[0];
        var state = Program.Command("drag 1.5 0");
        Assert.Equal(card + " at 1.5 0", Field(state, "card"));
        Assert.False(dragging.picked_sprite.activeSelf);
        Assert.True(dragging.not_picked_sprite.activeSelf);
        state = Program.Command("wait 0.2");
        Assert.Equal(card + " at 1.5 0", Field(state, "card"));
        Assert.Equal("0", Field(state, "streak"));
        Assert.Equal("none", Field(state, "playing"));
    }

    [Fact]
    public void StackingScoresOnceARoundAndDealsAgain()
    {
        Program.Start();
        var state = Stack(true);
        Assert.Equal("1", Field(state, "streak"));
        Assert.Equal("win", Field(state, "playing"));
        Assert.Equal("0", Field(state, "music"));
        Assert.EndsWith(" at 0 -3", Field(state, "card"));
        // The reloaded level brings its own manager again, and only the one kept from before stays.
        Assert.Single(GameObject.FindGameObjectsWithTag("GameManager"));
        // Only the first stacking of a round is scored: the frames after it add nothing.
        Assert.Equal("1", Field(Program.Command("wait 0.2"), "streak"));
        state = Stack(false);
        Assert.Equal("0", Field(state, "streak"));
        Assert.Contains("fail", Field(state, "playing"));
        Assert.EndsWith(" at 0 -3", Field(state, "card"));
    }

    /** Starts the game and matches three times in a row; returns the mode played and the last state. */
    private static (string mode, string state) WinThreeInARow()
    {
        Program.Start();
        string mode = Field(Program.State(), "mode");
        Stack(true);
        Stack(true);
        return (mode, Stack(true));
    }

    [Fact]
    public void ThirdMatchInARowShowsTheWinScreen()
    {
        var (mode, state) = WinThreeInARow();
        Assert.Equal("0", Field(state, "time scale"));
        Assert.Equal("shown", Field(state, "win screen"));
        string[] hints = { "\"הרוצ יפל םיאתהל\"", "\"רפסמ יפל םיאתהל\"", "\"עבצ יפל םיאתהל\"" };
        Assert.Equal(hints[Array.IndexOf(modes, mode)], Field(state, "hint"));
        Assert.NotEqual(mode, Field(state, "mode"));
        Assert.Equal("0", Field(state, "streak"));
    }

    [Fact]
    public void RestartStartsTheNextLevel()
    {
        WinThreeInARow();
        Program.Command("drag 0 0");
        var state = Program.Command("restart");
        Assert.Contains("click", Field(state, "playing"));
        Assert.Equal("1", Field(state, "time scale"));
        Assert.Equal("hidden", Field(state, "win screen"));
        Assert.EndsWith(" at 0 -3", Field(state, "card"));
        Assert.Equal("0.7", Field(state, "music"));
    }

    [Fact]
    public void RestartKeepsTheMusicMutedAfterTheWinScreen()
    {
        WinThreeInARow();
        Program.Command("mute");
        Program.Command("restart");
        Assert.Equal("0", Field(Program.Command("wait 1"), "music"));
        Program.Command("mute");
        Assert.Equal("0.7", Field(Program.Command("restart"), "music"));
    }

    [Fact]
    public void MuteTogglesMusicAndSoundEffects()
    {
        Program.Start();
        Assert.Equal("0", Field(Program.Command("mute"), "music"));
        // A second click within 0.05 s is ignored.
        Assert.Equal("0", Field(Program.Command("mute"), "music"));
        var state = Stack(true);
        Assert.Equal("1", Field(state, "streak"));
        Assert.Equal("none", Field(state, "playing"));
        Program.Command("wait 0.1");
        Assert.Equal("0.7", Field(Program.Command("mute"), "music"));
    }

    [Fact]
    public void MuteStateIsUsedInTheNextRunAfterClosingCorrectly()
    {
        File.Delete(PlayerPrefs.path);
        Program.Start();
        Assert.Equal("0.7", Field(Program.State(), "music"));
        Program.Command("mute");
        Program.Quit();
        Program.Start();
        Assert.Equal("0", Field(Program.State(), "music"));
        Assert.Equal("none", Field(Stack(true), "playing"));
        Program.Command("mute");
        Program.Quit();
        Program.Start();
        Assert.Equal("0.7", Field(Program.State(), "music"));
        File.Delete(PlayerPrefs.path);
    }

    [Fact]
    public void EachModeComparesOnlyItsOwnAttribute()
    {
        // The Player card holds 1 shape (as card 0), shape 1 (as card 1) and colour 2 (as card 2).
        for (int mode = 0; mode < 3; mode++)
            for (int target = 0; target < 3; target++)
            {
                Program.Start();
                var card = Program.Player().GetComponent<CardScript>();
                card.number_of_shapes = 1;
                card.shape_num = 1;
                card.color_num = 2;
                GameObject.FindGameObjectsWithTag("GameManager")[0].GetComponent<GameManager>().mode = (GameManager.MODE)mode;
                var state = Program.Command("drag " + (-6 + 4 * target) + " 3");
                bool match = target == new[] { 1, 0, 2 }[mode];
                Assert.Equal(match ? "1" : "0", Field(state, "streak"));
                Assert.Equal(match ? "win" : "fail", Field(state, "playing"));
            }
    }

    [Fact]
    public void MusicComesBackWhenTheWinSoundEnds()
    {
        Program.Start();
        Stack(true);
        Assert.Equal("0", Field(Program.Command("wait 0.2"), "music"));
        var state = Program.Command("wait 0.6");
        Assert.Equal("0.7", Field(state, "music"));
        Assert.Equal("none", Field(state, "playing"));
        // Muted while the sound plays, the music stays off when it ends.
        Stack(true);
        Program.Command("mute");
        Assert.Equal("0", Field(Program.Command("wait 0.8"), "music"));
    }
}
