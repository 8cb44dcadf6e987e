/*
 * Checks the Loader. With no scene named it opens the main menu with VF hints, the VF action map
 * and the menu music at volume 0.5. With a name it opens that scene, and "none" keeps it in the
 * Loader. In the main menu, e quits with the button sound.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoaderStartsTheManagersAndOpensTheMainMenu()
    {
        Play.Start();
        var screen = Play.Do("wait 1");
        Assert.StartsWith("[MainMenu]", screen);
        Assert.Contains("hint play: A\nhint settings: Z\nhint credits: R\nhint quit: E", screen.Replace("\r", ""));
        Assert.Contains("music: musicMenu playing, volume 0.5", screen);
        Assert.Equal("ControllerVF", InputManager.Instance.PlayerInput.currentActionMap.name);
    }

    [Theory]
    [InlineData("Timer")]
    [InlineData("none")]
    public void DebugLoaderOpensTheNamedScene(string scene)
    {
        Play.Start(scene);
        var screen = Play.Do("wait 1");
        Assert.StartsWith("[" + (scene == "none" ? "Loader" : scene) + "]", screen);
        // FrontKeys returns null when no spawner exists, so the Loader case compares null instead
        // of a count of 10.
        Assert.Equal(scene == "none" ? null : 10, Play.FrontKeys()?.Distinct().Count());
    }

    [Fact]
    public void EInTheMainMenuQuits()
    {
        Play.Start();
        Play.Do("wait 0.2", "e");
        Assert.True(Player.Quit);
        Assert.Equal("buttonSFX", Play.Sfx.played[^1].name);
    }
}
