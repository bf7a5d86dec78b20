/*
 * These tests play the game by feeding the same typed lines to Host.Do that the console program
 * reads, then check the text that "show" prints and what PlayerPrefs saved. Every test starts from
 * an empty prefs file and a menu whose first frame has already run. Lines within a test act on the
 * state the earlier lines left behind, so their order matters.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests stand in one class, which xunit runs one test at a time.
public class GameTests
{
    public GameTests()
    {
        // The prefs are reloaded after the file is deleted, so no earlier test's values remain in
        // memory.
        File.Delete(PlayerPrefs.file);
        PlayerPrefs.Load();
        Host.Start();
    }

    static string Run(params string[] lines) => string.Concat(lines.Select(Host.Do));
    /// <summary>
    /// Returns the first component of that type in scene order.
    /// </summary>
    static T Find<T>() => SceneManager.objects.SelectMany(o => o.components).OfType<T>().First();

    [Fact]
    public void MenuOpensInTheDefaultThemeWithNoBestScore()
    {
        var shown = Run("show");
        Assert.Contains("play #0056FFFF", shown);
        Assert.Contains("bestscore hidden", shown);
        // Reloading from the file shows that the menu saved the default theme, rather than only
        // holding it in memory.
        PlayerPrefs.Load();
        Assert.Equal("#0056FFFF", PlayerPrefs.GetString("theme"));
    }

    [Fact]
    public void MenuKeepsAStoredThemeAndShowsTheBestScore()
    {
        // The menu built by the constructor started before these values were set, so the test
        // loads scene 0 again for them to be read.
        PlayerPrefs.SetString("theme", "#FF0000FF");
        PlayerPrefs.SetInt("bestScore", 7);
        var shown = Run("call play 0", "frames 1", "show");
        Assert.Contains("play #FF0000FF", shown);
        Assert.Contains("bestscore \"Best Score : 7\"", shown);
    }

    [Fact]
    public void MenuButtonsLoadAScene_AndExitOrEscapeQuit()
    {
        // The key is held for one frame only.
        Run("key Escape", "frames 1");
        Assert.True(Application.quit);
        // Start clears the quit flag left by the line before.
        Host.Start();
        Run("call exit");
        Assert.True(Application.quit);
        Host.Start();
        Assert.StartsWith("scene 2", Run("call play 2", "frames 1", "show"));
    }

    [Fact]
    public void ThemePickerRecoloursSavesAndReturnsToTheMenu()
    {
        Assert.Contains("selector #0056FFFF", Run("call play 2", "frames 1", "show"));
        Assert.Contains("selector #FF0000FF", Run("call setTheme FF0000FF", "show"));
        Assert.Contains("play #FF0000FF", Run("call done", "frames 1", "show"));
        PlayerPrefs.Load();
        Assert.Equal("#FF0000FF", PlayerPrefs.GetString("theme"));
    }

    [Fact]
    public void RingRidesTheWireAndEachLapSpeedsItUpAndShowsThePearls()
    {
        var shown = Run("call play 1", "frames 9", "show");
        Assert.Contains("player at (0.5, 0)", shown);
        Assert.Contains("score \"1\"", shown);
        shown = Run("frames 56", "touch pearl", "frames 1", "show");
        Assert.Contains("score \"15\"", shown);
        Assert.Contains("pearl1 #0056FFFF", shown);
        // Beside the 4 in frame counts, speed differs from 4 by 0.001 per pearl and by 1 per lap,
        // as this test and the one on pearls assert.
        Assert.Equal(5.001f, Find<RingControl>().speed, 4);
    }

    [Fact]
    public void ALapTurnsOverIntoTheNextLapFromTheStart()
    {
        var shown = Run("call play 1", "frames 68", "show");
        Assert.Contains("player at (0.0781, 0)", shown);
        Assert.Contains("score \"6\"", shown);
    }

    [Fact]
    public void APearlScoresTenAndItsPopupFadesOut()
    {
        var shown = Run("call play 1", "frames 1", "touch pearl", "frames 8", "show");
        Assert.Contains("score \"11\"", shown);
        Assert.Contains("pearls \"1\"", shown);
        Assert.Contains("pearl1 hidden particles #0056FFFF playing", shown);
        // Eight frames of 1/64 s are 0.125 s, so a fade from 1 to 0 at alpha 0.75 fits a
        // half-second fade (1 − 0.125/0.5). The 24 frames after it pass the half second, and the
        // alpha prints as 0.
        Assert.Contains("plus10 \"+10\" alpha 0.75", shown);
        Assert.Contains("plus10 \"+10\" alpha 0\n", Run("frames 24", "show"));
        Assert.Equal(4.001f, Find<RingControl>().speed, 4);
    }

    [Fact]
    public void JoystickMovesTheKnobAndKeepsItsDirection_ElseReadsTheKeyboard()
    {
        Run("call play 1", "frames 1", "axis Vertical -1");
        var stick = Find<VirtualJoystick>();
        Assert.Equal(-1, stick.Vertical());
        // A press and a release at the same point leave the knob and the direction where the press
        // set them.
        Assert.Contains("knob offset (44.44, 44.44)", Run("down 150 150", "up 150 150", "show"));
        Assert.Equal((0.5f, 0.5f), (stick.Horizontal(), stick.Vertical()));
        // A drag far to the right is held to Horizontal 1.
        Assert.Contains("knob offset (88.89, 0)", Run("drag 1000 100", "show"));
        Assert.Equal(1, stick.Horizontal());
    }

    [Fact]
    public void SteeringEasesTheRingTowardTheStick()
    {
        Assert.Contains("turn 5.2", Run("call play 1", "frames 1", "down 100 200", "frames 1", "show"));
        Assert.Contains("turn 90", Run("frames 200", "show"));
    }

    [Fact]
    public void TouchingTheWireEndsTheGameWithANewBestScore()
    {
        var shown = Run("call play 1", "frames 17", "touch String", "frames 5", "show");
        Assert.Contains("player at (1, 0)", shown);
        Assert.Contains("status \"Game Over\"", shown);
        Assert.Contains("gameover \"New Best Score 2\"", shown);
        // #808080FF is Color.gray: 0.5 × 255 = 127.5 rounds to 128, which is hex 80.
        Assert.Contains("ring #808080FF", shown);
        Assert.Contains("score hidden", shown);
        Assert.DoesNotContain("pausebutton", shown);
        PlayerPrefs.Load();
        Assert.Equal(2, PlayerPrefs.GetInt("bestScore"));
    }

    [Fact]
    public void AnEqualScoreIsNoNewBest_AndTheBackgroundAfterGameOverChangesNothing()
    {
        PlayerPrefs.SetInt("bestScore", 2);
        // No frame runs between the touch and the background line, and neither the pause menu nor
        // the pause button shows afterwards.
        var shown = Run("call play 1", "frames 17", "touch String", "background", "show");
        Assert.Contains("gameover \"Your Score 2 Best Score 2\"", shown);
        Assert.DoesNotContain("pause", shown);
    }

    [Fact]
    public void PauseStopsTheRingAndResumeGoesOn_AsDoesTheBackground()
    {
        var shown = Run("call play 1", "frames 9", "call pause", "frames 5", "show");
        Assert.Contains("player at (0.5, 0)", shown);
        Assert.Contains("pausemenu", shown);
        Assert.DoesNotContain("pausebutton", shown);
        shown = Run("call resume", "frames 1", "show");
        // From 0.5 to 0.5625 is one step of 0.0625, which is speed 4 times the stub's 1/64 s
        // frame.
        Assert.Contains("player at (0.5625, 0)", shown);
        Assert.DoesNotContain("pausemenu", shown);
        // The background line pauses the game again, so the ring stays where it was.
        shown = Run("background", "frames 1", "show");
        Assert.Contains("player at (0.5625, 0)", shown);
        Assert.Contains("pausemenu", shown);
    }

    [Fact]
    public void EscapeInTheGameReturnsToTheMenu()
    {
        // Escape in the game scene loads the menu within two frames and does not quit.
        Assert.StartsWith("scene 0", Run("call play 1", "frames 1", "key Escape", "frames 2", "show"));
        Assert.False(Application.quit);
    }

    [Fact]
    public void TheGameTakesTheThemeColour()
    {
        PlayerPrefs.SetString("theme", "#FF0000FF");
        var shown = Run("call play 1", "frames 1", "show");
        Assert.Contains("ring #FF0000FF", shown);
        Assert.Contains("pausebutton #FF0000FF", shown);
        Assert.Contains("pearl2 #FF0000FF particles #FF0000FF", shown);
        Assert.Contains("energy particles #FF0000FF", shown);
    }
}
