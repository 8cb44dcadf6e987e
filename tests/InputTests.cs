/*
 * Checks InputManager's handler rules while only the Loader scene is open. A handler added to a
 * key's event runs on the next press and is then dropped. StopControl ignores presses but keeps
 * the handlers, Reset drops all of them, and SavesMapping followed by SetMapping brings them back.
 * The VA layout reads a typed q as A and a semicolon as M, and PlaySound puts the SFX pitch back
 * to 1 after a random pitch.
 */
using System;
using Xunit;

/// <summary>The rules every job rests on: InputManager's one-shot handlers, the layouts, the shared SFX source.</summary>
public class InputTests
{
    readonly InputManager _input;
    int _a;

    public InputTests()
    {
        // Passing "none" keeps the game in the Loader, as StartTests shows, so no menu is open.
        Play.Start("none");
        Play.Do("wait 0.1");
        _input = InputManager.Instance;
        _input.APressed += CountA;
    }

    void CountA() => _a++;

    [Fact]
    public void KeyReachesItsHandlersOnceThenTheyAreDropped()
    {
        Play.Do("a", "a");
        Assert.Equal(1, _a);
    }

    [Fact]
    public void StopControlDropsPressesAndKeepsTheHandlers()
    {
        _input.StopControl = true;
        Play.Do("a");
        Assert.Equal(0, _a);
        _input.StopControl = false;
        Play.Do("a");
        Assert.Equal(1, _a);
    }

    [Fact]
    public void ResetDropsEveryHandler()
    {
        int z = 0;
        _input.ZPressed += () => z++;
        _input.Reset();
        Play.Do("a", "z");
        Assert.Equal((0, 0), (_a, z));
    }

    [Fact]
    public void SetMappingBringsBackTheSavedHandlers()
    {
        _input.SavesMapping();
        _input.Reset();
        _input.SetMapping();
        Play.Do("a");
        Assert.Equal(1, _a);
    }

    [Fact]
    public void QwertyLayoutMapsQToAAndSemicolonToM()
    {
        int m = 0;
        _input.MPressed += () => m++;
        _input.ChangeControlMap(EControls.VA);
        Play.Do("a", "q", ";");
        Assert.Equal((1, 1), (_a, m));
    }

    [Fact]
    public void PlaySoundPutsBackThePitchThatRandomPitchLeaves()
    {
        var audio = AudioManager.Instance;
        audio.PlaySoundRandomPitch(audio.win, 1.5f, 2f);
        Assert.NotEqual(1f, Play.Sfx.pitch);
        audio.PlaySound(audio.ButtonSFX);
        Assert.Equal(1f, Play.Sfx.pitch);
    }
}
