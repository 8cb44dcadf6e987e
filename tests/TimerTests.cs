/*
 * Checks Timer mode, opened directly by name through the Loader. It covers the three visible rows,
 * scoring of shown and hidden keys, and the slide that brings the next row to the front. It also
 * checks the two-minute countdown ending on the score screen, and the pause menu: it freezes the
 * timer and the slide, switches layout, and leaves no keys of the old game active.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimerTests
{
    public TimerTests()
    {
        Play.Start("Timer");
        Play.Do("wait 0.1");
    }

    /// <summary>
    /// Returns null when there is no ScoreController, so a check made after the game scene is gone
    /// does not throw in Named.
    /// </summary>
    static string Score => Play.Find<ScoreController>() == null ? null : Text("score");

    static string Text(string name) => Play.Named(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Markers are found by their text used as the object name, such as "+100", and only while they
    /// are shown.
    /// </summary>
    static TextMeshProUGUI[] Markers(string label)
        => EngineLoop.Hierarchy().Where(o => o.name == label && o.activeInHierarchy).Select(o => o.GetComponent<TextMeshProUGUI>()).ToArray();

    [Fact]
    public void FrontRowShowsTenKeysAndTheRowsBehindAreFaded()
    {
        var rows = EngineLoop.Hierarchy().Select(o => o.GetComponent<LineController>()).Where(l => l != null && l.gameObject.activeInHierarchy).ToList();
        // Three rows are shown: the front one with ten different keys, and two behind it at half
        // alpha with their key images off.
        Assert.Equal(3, rows.Count);
        Assert.Equal(10, Play.FrontKeys().Distinct().Count());
        foreach (var behind in rows.Where(r => r != Play.FrontRow()))
            Assert.All(behind.Poppers, p => Assert.Equal((0.5f, false), (p.GetComponent<Image>().color.a, p.ControlImage.gameObject.activeSelf)));
    }

    [Fact]
    public void ShownKeyPopsItsPopperAndScores()
    {
        var popper = Play.FrontRow().Poppers.First();
        var number = Play.Named("score").transform;
        Play.Do(Play.FrontKeys()[0]);
        // The popper's second child is taken as its pop effect.
        var effect = popper.transform.GetChild(1);
        Assert.Equal(("popped", true), (popper.GetComponent<Image>().sprite.name, effect.gameObject.activeSelf));
        Assert.True(effect.localScale.x > 1);
        Assert.Equal("100", Score);
        Assert.True(number.localScale.x > 1);
        var marker = Markers("+100").Single();
        var y = marker.transform.position.y;
        Play.Do("wait 0.5");
        Assert.True(marker.transform.position.y > y && marker.color.a < 1);
        Play.Do("wait 0.6");
        Assert.False(effect.gameObject.activeSelf);
        Assert.Empty(Markers("+100"));
    }

    [Fact]
    public void KeyNotShownCostsPointsNeverBelowZeroAndActsOncePerRow()
    {
        var hidden = Play.HiddenKeys()[0];
        // The same shown key pressed twice scores 100 only once. The first hidden press costs 150,
        // but the score stops at 0, and the second press does nothing.
        Play.Do(Play.FrontKeys()[0], Play.FrontKeys()[0], hidden, hidden);
        Assert.Equal("0", Score);
        Assert.Single(Markers("+100"));
        Assert.Single(Markers("-150"));
        // The test expects FrontKeys now to name two unpopped keys, so 0 + 100 + 100 gives 200.
        Play.Do(Play.FrontKeys()[0], Play.FrontKeys()[1]);
        Assert.Equal("200", Score);
    }

    [Fact]
    public void ClearedRowSlidesUpAndTheNextRowTakesNewKeys()
    {
        // The second-highest row is the one expected to come to the front.
        var next = EngineLoop.Hierarchy().Select(o => o.GetComponent<LineController>()).Where(l => l != null).OrderByDescending(l => l.transform.position.y).ElementAt(1);
        foreach (var key in Play.FrontKeys())
            Play.Do(key);
        // While the cleared row leaves, input is stopped and a fourth row already exists.
        Assert.True(InputManager.Instance.StopControl);
        Assert.Equal(4, EngineLoop.Hierarchy().Count(o => o.GetComponent<LineController>() != null && o.activeInHierarchy));
        Play.Do("wait 1.1");
        Assert.Same(next, Play.FrontRow());
        // After 1.1 seconds the new front row is at y 300 with scale 1.1 and full alpha.
        Assert.Equal((300f, 1.1f, 1f), (next.transform.position.y, next.transform.localScale.x, next.Poppers[0].GetComponent<Image>().color.a));
        Assert.Equal(10, Play.FrontKeys().Distinct().Count());
        Assert.False(InputManager.Instance.StopControl);
        Play.Do(Play.FrontKeys()[0]);
        // 1000 from the ten keys of the cleared row plus 100 for the new hit.
        Assert.Equal("1100", Score);
    }

    [Fact]
    public void TimerCountsDownFromTwoMinutesThenTheScoreScreenOpens()
    {
        Play.Start("Timer");
        // The clock shows 02:00 right after the start and 01:59 one second later; 120 more seconds
        // open the score screen with the win sound.
        Play.Do("wait 0.02");
        Assert.Equal("02:00", Text("timer"));
        Play.Do("wait 1");
        Assert.Equal("01:59", Text("timer"));
        Play.Do(Play.FrontKeys()[0]);
        Assert.StartsWith("[TimerScore]", Play.Do("wait 120"));
        Assert.Equal(("100", "win"), (Text("score"), Play.Sfx.played[^1].name));
        Assert.StartsWith("[MainMenu]", Play.Do("r"));
        // Going back to the main menu resets the score to 0.
        Assert.Equal(0, GameManager.Instance.CurrentScore);
    }

    [Fact]
    public void PauseFreezesTheTimerAndOffersSettingsAndMenu()
    {
        Play.Do("wait 0.9");
        AudioManager.Instance.UpdateMusicVolume(0.8f);
        // The pause comes about one second in, so the timer reads 01:59 and still does after the
        // two-second wait.
        var screen = Play.Do("esc", "wait 2");
        Assert.Contains("hintSettings: A", screen);
        Assert.Contains("hintMenu: Z", screen);
        Assert.Equal("01:59", Text("timer"));

        // a opens the pause menu's settings, where the music slider shows 0.8.
        Play.Do("a");
        Assert.Contains("music: slider 0.8", Play.Do("slide sfx 0.3"));
        Assert.Equal(0.3f, Play.Sfx.volume);
        Assert.Contains("hintBack: R", Play.Do("click ChangeVAControl"));
        Assert.Equal(EControls.VA, InputManager.Instance.Controls);
        // After the switch to VA, r returns and the pause hints move to the VA keys; w, the menu
        // key on VA, then leaves to the main menu.
        Assert.Contains("hintSettings: Q", Play.Do("r"));
        Assert.StartsWith("[MainMenu]", Play.Do("w"));
    }

    [Theory]
    [InlineData("esc")]
    [InlineData("click Return")]
    public void ClosingThePauseGivesBackTheFrontRowKeys(string close)
    {
        // a and z are left out because they are the pause menu's keys; keys[1] pressed during the
        // pause must not count, so only keys[0] and keys[1] after closing add up to 200.
        var keys = Play.FrontKeys().Except(new[] { "a", "z" }).ToArray();
        Play.Do(keys[0], "esc", keys[1], close, keys[1]);
        Assert.Equal("200", Score);
        Assert.False(GameManager.Instance.IsInPause);
        Play.Do("wait 1");
        Assert.Equal("01:58", Text("timer"));
    }

    [Fact]
    public void PauseFreezesTheRowSlide()
    {
        foreach (var key in Play.FrontKeys())
            Play.Do(key);
        // The row is left sliding when the pause starts; its height must stay the same while
        // paused, and once the pause is closed the slide finishes and ten keys are shown.
        Play.Do("esc");
        var y = Play.FrontRow().transform.position.y;
        Play.Do("wait 2");
        Assert.Equal(y, Play.FrontRow().transform.position.y);
        Play.Do("esc", "wait 1.1");
        Assert.Equal(10, Play.FrontKeys().Length);
    }

    [Fact]
    public void LeavingThroughThePauseLeavesNoKeysOfThatGame()
    {
        Play.Start();
        // A Timer game started from the menu is left through the pause (z), a new Timer is
        // started, and its pause is opened and closed.
        Play.Do("wait 0.2", "a", "a");
        var old = Play.FrontKeys();
        Play.Do("esc", "z", "a", "a", "esc", "esc");
        // Keys of the old row that the new row lacks must score nothing.
        foreach (var key in old.Except(Play.FrontKeys()))
            Play.Do(key);
        Assert.Equal("0", Score);
    }
}
