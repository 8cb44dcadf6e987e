/*
 * Drives Infinite mode through the console player and checks what these tests expect of it. They
 * cover how many of a row's ten poppers show a key as rows are cleared, the 100-point hits and the
 * burst meter, lives lost to wrong keys and to the delay gauge, the game-over screen, and what
 * pause holds still. Each test starts a fresh game in its constructor, and the tests run one at a
 * time because they all share one engine world.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InfiniteTests
{
    public InfiniteTests()
    {
        // Start with no name opens the main menu through the Loader.
        Play.Start();
        // The wait lets the main menu come up; a then z open Solo and then Infinite, the same keys
        // MenuTests uses to start this mode.
        Play.Do("wait 0.2", "a", "z");
    }

    static Image Shown(string name) => Play.Named(name).GetComponent<Image>();

    /// <summary>
    /// Presses every key the front row shows, then waits 1.1 seconds, which TimerTests shows is
    /// long enough for the cleared row to slide away and the next row to take the front.
    /// </summary>
    static void ClearFrontRow()
    {
        foreach (var key in Play.FrontKeys())
            Play.Do(key);
        Play.Do("wait 1.1");
    }

    [Fact]
    public void LiveTargetsGrowAsRowsAreCleared()
    {
        // Index 0 stays unused so that live[row] matches the row number counted from 1; Skip(1)
        // drops it in the final check.
        var live = new int[13];
        for (int row = 1; row <= 12; row++)
        {
            live[row] = Play.FrontKeys().Length;
            // Poppers that show no key count as popped from the start, so a row showing 3 keys
            // already has 7 popped.
            Assert.Equal(10 - live[row], Play.FrontRow().Poppers.Count(p => p.IsPopped));
            ClearFrontRow();
        }
        // Rows 1 to 3 show 3 keys, rows 4 to 7 show 5, rows 8 to 11 show 8, and row 12 shows all
        // ten.
        Assert.Equal(new[] { 3, 3, 3, 5, 5, 5, 5, 8, 8, 8, 8, 10 }, live.Skip(1));
    }

    [Fact]
    public void ShownKeyCountsPointsAndFillsTheBurstMeter()
    {
        Play.Do(Play.FrontKeys()[0]);
        // One shown key is worth 100 points and a tenth of the burst meter, so ten hits fill it.
        Assert.Equal(100, GameManager.Instance.CurrentScore);
        Assert.Equal(0.1f, Shown("burstFill").fillAmount, 3);
        // The test expects no TextMeshProUGUI anywhere in the scene after the hit.
        Assert.Null(Play.Find<TMPro.TextMeshProUGUI>());
    }

    [Fact]
    public void FullMeterLetsSpaceBurstTheFrontRow()
    {
        var burst = Shown("burst").rectTransform;
        var start = burst.anchoredPosition.x;
        // Space with the meter still empty bursts nothing: the 7 popped poppers are only the ones
        // that never showed a key.
        Play.Do("space");
        Assert.Equal(7, Play.FrontRow().Poppers.Count(p => p.IsPopped));
        // Ten calls fill the meter as ten hits would, and the screen then lists space as the burst
        // control.
        for (int i = 0; i < 10; i++)
            GameManager.Instance.UpdateBurst();
        Assert.Contains("burstControls: space", Play.Do());
        Play.Do("space");
        Assert.All(Play.FrontRow().Poppers, p => Assert.True(p.IsPopped));
        // SkipWhile ignores any sound played before the first popExplodes, so only the order of
        // these three is checked.
        Assert.Equal(new[] { "popExplodes", "burst", "yeah" }, Play.Sfx.played.Select(c => c.name).SkipWhile(n => n != "popExplodes").Take(3));
        Assert.Equal(0, Shown("burstFill").fillAmount);
        Assert.False(Shown("burstControls").enabled);
        Assert.True(burst.anchoredPosition.x > start);
        // The confetti starts at x -600; after one second the burst image sits at 600, and half a
        // second later the confetti has crossed to 600 as well.
        Assert.Equal(-600, Shown("confetti").rectTransform.anchoredPosition.x);
        Play.Do("wait 1");
        Assert.Equal(600, burst.anchoredPosition.x);
        Assert.Contains(Play.Sfx.played, c => c.name == "confetti");
        Play.Do("wait 0.5");
        Assert.Equal(600, Shown("confetti").rectTransform.anchoredPosition.x);
    }

    [Fact]
    public void WrongKeysCostLivesUntilTheGameOverScreen()
    {
        // The third heart is expected to be the first one lost.
        var heart = Shown("heart3");
        var hidden = Play.HiddenKeys();
        // After 0.6 seconds the lost heart is partly faded, has dropped below its place and is
        // tilted to a negative z angle.
        Play.Do(hidden[0], "wait 0.6");
        Assert.Equal(2, GameManager.Instance.Life);
        Assert.True(heart.color.a < 1 && heart.rectTransform.anchoredPosition.y < 0 && heart.rectTransform.rotation.eulerAngles.z < 0);
        // One more second leaves the heart fully transparent while heart2 is untouched.
        Play.Do("wait 1");
        Assert.Equal(0, heart.color.a);
        Assert.Equal(1, Shown("heart2").color.a);
        Play.Do(hidden[1]);
        // The score is set by hand before the last wrong key so that it can be read on the loss
        // screen.
        GameManager.Instance.CurrentScore = 700;
        // 0.8 seconds after the third miss the Infinite scene is still up; 0.8 seconds later the
        // InfiniteLoose screen shows the score and the loose sound.
        Assert.StartsWith("[Infinite]", Play.Do(hidden[2], "wait 0.8"));
        var screen = Play.Do("wait 0.8");
        Assert.StartsWith("[InfiniteLoose]", screen);
        Assert.Contains("score: \"700\"", screen);
        Assert.Equal("loose", Play.Sfx.played[^1].name);
        Assert.StartsWith("[MainMenu]", Play.Do("r"));
        // Going back to the main menu resets the score to 0.
        Assert.Equal(0, GameManager.Instance.CurrentScore);
    }

    [Fact]
    public void DelayGaugeEmptiesIntoALostLifeAndABurst()
    {
        var gauge = Shown("delay");
        // After 9.5 seconds of no input the front popper is still fully opaque.
        Play.Do("wait 9.5");
        Assert.Equal(1, Play.FrontRow().Poppers[0].GetComponent<Image>().color.a);
        Play.Do("wait 3");
        // At 12.5 seconds the gauge colour keeps its red channel at 1 while green has started to
        // drop.
        Assert.True(gauge.color.g < 1 && gauge.color.r == 1);
        // Samples the front popper's alpha every 0.1 seconds for two seconds; at least one sample
        // below 0.9 shows that it flickers.
        var alphas = Enumerable.Range(0, 20).Select(_ => { Play.Do("wait 0.1"); return Play.FrontRow().Poppers[0].GetComponent<Image>().color.a; }).ToList();
        Assert.True(alphas.Min() < 0.9f);
        // By 18.5 seconds the gauge has run out, which costs one life and bursts the whole front
        // row; after the row change the gauge is nearly full again.
        Play.Do("wait 6");
        Assert.Equal(2, GameManager.Instance.Life);
        Assert.All(Play.FrontRow().Poppers, p => Assert.True(p.IsPopped));
        Play.Do("wait 1.1");
        Assert.True(gauge.fillAmount > 0.9f);
    }

    [Fact]
    public void ClearingARowFillsTheGauge()
    {
        // Five seconds drain part of the gauge; clearing the row then refills it to above 0.98.
        Play.Do("wait 5");
        foreach (var key in Play.FrontKeys())
            Play.Do(key);
        Assert.True(Shown("delay").fillAmount > 0.98f);
    }

    [Fact]
    public void PauseFreezesTheGaugeAndTheBurst()
    {
        // Fills the burst meter, fires it and pauses at once, then expects two seconds of waiting
        // to leave the burst image, the gauge and the front row's height exactly where they were.
        for (int i = 0; i < 10; i++)
            GameManager.Instance.UpdateBurst();
        Play.Do("space", "esc");
        var burst = Shown("burst").rectTransform.anchoredPosition.x;
        var gauge = Shown("delay").fillAmount;
        var row = Play.FrontRow().transform.position.y;
        Play.Do("wait 2");
        Assert.Equal((burst, gauge, row), (Shown("burst").rectTransform.anchoredPosition.x, Shown("delay").fillAmount, Play.FrontRow().transform.position.y));
    }
}
