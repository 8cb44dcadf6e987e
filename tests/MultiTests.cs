/*
 * Checks two-player Multi mode, started from the main menu with a then e. Each player gets five
 * shown keys from their own ten letters. Shown keys score and hidden keys cost their own player,
 * and a row ends when either player has popped their five. The timer ends on a score screen with
 * both scores, and one test sets the private _modeTimer flag by reflection to check that
 * single-player scoring stays out.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using Xunit;

public class MultiTests
{
    /// <summary>
    /// The ten letters each player may be given; together they make up the twenty letters that
    /// HiddenKeys draws from.
    /// </summary>
    const string Player1Keys = "azertqsdfg", Player2Keys = "yuiophjklm";

    public MultiTests()
    {
        Play.Start();
        Play.Do("wait 0.2", "a", "e");
    }

    static string Text(string name) => Play.Named(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Reads the texts of the children under the named holder, in child order.
    /// </summary>
    static string[] Markers(string spot) => Enumerable.Range(0, Play.Named(spot).transform.childCount)
        .Select(i => Play.Named(spot).transform.GetChild(i).GetComponent<TextMeshProUGUI>().text).ToArray();

    [Fact]
    public void EachPlayerGetsFiveKeysOfTheirOwnHalf()
    {
        var keys = Play.FrontKeys();
        Assert.Equal(10, keys.Distinct().Count());
        Assert.All(keys.Take(5), k => Assert.Contains(k, Player1Keys));
        Assert.All(keys.Skip(5), k => Assert.Contains(k, Player2Keys));
    }

    [Fact]
    public void ShownKeysScoreAndHiddenKeysCostTheirOwnPlayer()
    {
        var keys = Play.FrontKeys();
        var hidden2 = Player2Keys.Select(c => c.ToString()).Except(keys).First();
        // Player 1 hits two shown keys for 200. Player 2 hits one for 100, then the same hidden
        // key twice: the first press costs 150 and takes 100 down to 0, and the second leaves no
        // marker.
        Play.Do(keys[0], keys[1], keys[5], hidden2, hidden2);
        Assert.Equal(("200", "0"), (Text("scoreJ1"), Text("scoreJ2")));
        Assert.True(Play.Named("scoreJ1").transform.localScale.x > 1);
        Assert.Equal(new[] { "+100", "+100" }, Markers("markersJ1"));
        Assert.Equal(new[] { "+100", "-150" }, Markers("markersJ2"));
        // The last five poppers belong to player 2, so index 5 is the popper of keys[5].
        Assert.True(Play.FrontRow().Poppers[5].IsPopped);
        var hidden1 = Player1Keys.Select(c => c.ToString()).Except(keys).First();
        // A hidden key of player 1 costs 150 as well: 200 becomes 50.
        Play.Do(hidden1);
        Assert.Equal("50", Text("scoreJ1"));
    }

    [Fact]
    public void RowEndsWhenEitherPlayerHasPoppedTheirFive()
    {
        var row = Play.FrontRow();
        // Player 2 popping all five of their keys bursts the whole row, player 1's five included.
        foreach (var key in Play.FrontKeys().Skip(5))
            Play.Do(key);
        Assert.All(row.Poppers, p => Assert.True(p.IsPopped));
        Play.Do("wait 1.1");
        Assert.NotSame(row, Play.FrontRow());
        Assert.Equal(10, Play.FrontKeys().Length);
        Play.Do(Play.FrontKeys()[0]);
        // Player 2 keeps the 500 from the five keys, and player 1 scores 100 on the new row.
        Assert.Equal(("100", "500"), (Text("scoreJ1"), Text("scoreJ2")));
    }

    [Fact]
    public void TheTimerFlagLeftOnAddsNoSinglePlayerBindings()
    {
        Play.Start();
        var build = UnityEngine.EngineLoop.scenes["Multi"];
        // Wraps the Multi scene builder so that the private _modeTimer field is set to true once
        // the scene is built.
        UnityEngine.EngineLoop.scenes["Multi"] = () =>
        {
            build();
            typeof(PopperSpawnerController).GetField("_modeTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Play.Find<PopperSpawnerController>(), true);
        };
        Play.Do("wait 0.2", "a", "e");
        GameManager.Instance.CurrentScore = 1000;
        Play.Do(Play.FrontKeys()[0]);
        // The hit still goes only to player 1, and the single-player score stays at the 1000 set
        // by hand.
        Assert.Equal((100, 1000), (GameManager.Instance.CurrentScoreJ1, GameManager.Instance.CurrentScore));
    }

    [Fact]
    public void TimerEndsOnTheScoreScreenOfBothPlayers()
    {
        Assert.Equal("01:59", Text("timer"));
        // One player-2 hit, then 120 seconds run the clock out: the score screen shows 0 and 100
        // and the last sound is win.
        Play.Do(Play.FrontKeys()[5]);
        var screen = Play.Do("wait 120");
        Assert.StartsWith("[MultiScore]", screen);
        Assert.Contains("scoreJ1: \"0\"\nscoreJ2: \"100\"", screen.Replace("\r", ""));
        Assert.Equal("win", Play.Sfx.played[^1].name);
        Assert.StartsWith("[MainMenu]", Play.Do("r"));
    }
}
