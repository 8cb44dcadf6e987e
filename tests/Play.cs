using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world: tests take turns in it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the console player, as `dotnet run --project player` does.</summary>
static class Play
{
    public static void Start(string scene = null) => Player.Start(scene);

    /// <summary>Runs the commands, each of which must be understood, and returns the screen.</summary>
    public static string Do(params string[] commands)
    {
        foreach (var command in commands)
            Assert.Equal("", Player.Command(command));
        return Player.Screen();
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>The shown object of that name.</summary>
    public static GameObject Named(string name) => EngineLoop.Hierarchy().Single(o => o.name == name && o.activeInHierarchy);

    /// <summary>The keys that the front row shows, as a player types them.</summary>
    public static string[] FrontKeys()
        => Find<PopperSpawnerController>() == null ? null : FrontRow().Poppers.Where(p => p.ControlImage.gameObject.activeSelf)
            .Select(p => p.ControlImage.sprite.name.ToLower()).ToArray();

    public static LineController FrontRow()
        => EngineLoop.Hierarchy().Select(o => o.GetComponent<LineController>()).Where(l => l != null)
            .OrderByDescending(l => l.transform.position.y).First();

    /// <summary>The letter keys that the front row does not show.</summary>
    public static string[] HiddenKeys() => "azertyuiopqsdfghjklm".Select(c => c.ToString()).Except(FrontKeys()).ToArray();

    public static AudioSource Sfx => AudioManager.Instance.SFXSource;
    public static AudioSource Music => AudioManager.Instance.MusicSource;
}
