/*
 * Checks the menus through the console player. Main-menu keys open Solo, Settings and Credits with
 * the button sound. The menu music carries on between menus and restarts after a game. The
 * settings sliders and layout switch change the volumes and key hints, and pictures are picked by
 * layout. Solo's three keys each start a mode with its music and fresh scores, and the hover
 * button and bobbing title are covered too.
 */
using System.Linq;
using Xunit;

public class MenuTests
{
    public MenuTests()
    {
        Play.Start();
        Play.Do("wait 0.2");
    }

    /// <summary>
    /// Counts the starts of musicMenu on the music source, which tells a restart apart from music
    /// that simply keeps playing.
    /// </summary>
    static int MenuMusicStarts => Play.Music.played.Count(c => c.name == "musicMenu");

    [Theory]
    [InlineData("a", "Solo")]
    [InlineData("z", "SettingsMenu")]
    [InlineData("r", "CreditsMenu")]
    public void MainMenuKeysOpenTheirMenuWithTheButtonSound(string key, string scene)
    {
        Assert.StartsWith("[" + scene + "]", Play.Do(key));
        // Single() also shows that the key played exactly one sound.
        Assert.Equal("buttonSFX", Play.Sfx.played.Single().name);
    }

    [Fact]
    public void MenuMusicGoesOnBetweenMenusAndRestartsAfterAGame()
    {
        // z opens Settings and r goes back, and the menu music is not started again.
        Play.Do("z", "r");
        Assert.Equal(1, MenuMusicStarts);
        // a, a starts Timer; esc pauses it and z, the pause menu's menu key, returns to the main
        // menu, where the menu music starts a second time.
        Play.Do("a", "a", "esc", "z");
        Assert.Equal(2, MenuMusicStarts);
        Assert.True(Play.Music.isPlaying);
    }

    [Fact]
    public void SettingsSetTheVolumesAndTheLayout()
    {
        AudioManager.Instance.UpdateMusicVolume(0.7f);
        // The music slider shows the volume set before Settings opened.
        Assert.Contains("music: slider 0.7", Play.Do("z"));
        Play.Do("slide sfx 0.2", "slide music 0.3");
        Assert.Equal((0.2f, 0.3f), (Play.Sfx.volume, Play.Music.volume));
        // Moving the SFX slider plays poppedSimple as a sample of the new volume.
        Assert.Equal("poppedSimple", Play.Sfx.played[^1].name);

        // After the switch to VA the main-menu hints read Q, W, R and E, and q opens Solo, whose
        // timer hint is Q.
        Play.Do("click ChangeVAControl", "r");
        Assert.Equal("ControllerVA", InputManager.Instance.PlayerInput.currentActionMap.name);
        Assert.Contains("hint play: Q\nhint settings: W\nhint credits: R\nhint quit: E", Play.Do().Replace("\r", ""));
        Assert.Contains("hint timer: Q", Play.Do("q"));
        // r leaves Solo, w opens Settings on VA, the switch back to VF is clicked and r returns; a
        // then opens Solo, where the timer hint is A again.
        Play.Do("r", "w", "click ChangeVFControl", "r", "a");
        Assert.Contains("hint timer: A", Play.Do());
    }

    [Fact]
    public void CreditsShowThePictureOfTheLayout()
    {
        // With VF the credits picture is creditsVF; after the switch, r leaves and the second r
        // reopens Credits, which then show creditsVA.
        Assert.Contains("picture: creditsVF", Play.Do("r"));
        InputManager.Instance.ChangeControlMap(EControls.VA);
        Assert.Contains("picture: creditsVA", Play.Do("r", "r"));
    }

    [Theory]
    [InlineData("i", "htpTimer")]
    [InlineData("o", "htpInfinite")]
    [InlineData("p", "htpMulti")]
    public void HowToPlayShowsItsPictureAndReturnsToSolo(string key, string picture)
    {
        // Picture names end with the layout, VF by default.
        Assert.Contains("picture: " + picture + "VF", Play.Do("a", key));
        Assert.StartsWith("[Solo]", Play.Do("r"));
        Assert.StartsWith("[MainMenu]", Play.Do("r"));
    }

    [Fact]
    public void SoloStartsTimerWithItsMusicAndAFreshScore()
    {
        // The score is set before the mode starts, so the final check shows that Timer resets it
        // to 0.
        GameManager.Instance.CurrentScore = 500;
        var screen = Play.Do("a", "a");
        Assert.StartsWith("[Timer]", screen);
        Assert.Contains("music: musicTimer playing", screen);
        Assert.Contains("cursor hidden", screen);
        Assert.Equal(0, GameManager.Instance.CurrentScore);
    }

    [Fact]
    public void SoloStartsInfiniteWithFullLives()
    {
        GameManager.Instance.Life = 1;
        var screen = Play.Do("a", "z");
        Assert.Contains("music: musicInfinite playing", screen);
        Assert.Equal(3, GameManager.Instance.Life);
    }

    [Fact]
    public void SoloStartsMultiWithBothScoresAtZero()
    {
        GameManager.Instance.CurrentScoreJ1 = GameManager.Instance.CurrentScoreJ2 = 300;
        var screen = Play.Do("a", "e");
        Assert.Contains("music: musicMulti playing", screen);
        Assert.Equal((0, 0), (GameManager.Instance.CurrentScoreJ1, GameManager.Instance.CurrentScoreJ2));
    }

    [Fact]
    public void HoverPlaysTheButtonSound()
    {
        Play.Do("click HoverButton");
        Assert.Equal("buttonSFX", Play.Sfx.played.Single().name);
    }

    [Fact]
    public void TitleBobsAndPulses()
    {
        // The test takes the first Hover component's object as the title.
        var title = Play.Find<Hover>().transform as UnityEngine.RectTransform;
        // After half a second the title is above its start and grown, with its x and z scale kept
        // equal.
        Play.Do("wait 0.5");
        Assert.True(title.anchoredPosition.y > 0);
        Assert.True(title.localScale.x > 1);
        Assert.Equal(title.localScale.x, title.localScale.z);
    }
}
