// Stand-in for the Unity player: runs frames, feeds keys and UI events to the scene, and prints what
// a player would see of it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>Frames run after a key or a UI event, so that what it set going shows.</summary>
    const int SettleFrames = 5;

    public static bool Quit => EngineLoop.quitRequested;

    /// <summary>Builds scene 0: GameLoader's Loader, or DebugGameLoader's with that scene name.</summary>
    public static void Start(string debugScene)
    {
        // Reset destroys kept objects as well, so a second Start begins from an empty scene. Open
        // then builds the Loader scene at once and wakes it, but its Start and Update only run on
        // the first Frame.
        EngineLoop.Reset();
        Scenes.Register(debugScene);
        EngineLoop.Open(EngineLoop.buildList[0]);
    }

    /// <summary>Runs one command; returns what went wrong, or an empty string.</summary>
    public static string Command(string line)
    {
        // A blank line leaves no words. The caller skips such lines before calling.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // Turns seconds into frames: "wait 1.5" gives 1.5 / 0.02 = 75 frames. Frames stops
                // early once a quit is requested.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / EngineLoop.FrameTime));
                return "";
            case "click":
                return Call(words[1]);
            case "slide":
                // Matches the slider by its GameObject name among active objects. Scenes names
                // them "sfx" and "music", so a slider inside an inactive settings panel is not
                // found.
                var slider = Live().Select(o => o.GetComponent<Slider>()).FirstOrDefault(s => s != null && s.name == words[1]);
                if (slider == null)
                    return "no slider " + words[1] + " is shown";
                // The value is stored before the controller method runs, so that method reads the
                // new value.
                slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                return Call(words[1] == "sfx" ? "ChangeSFXVolume" : "ChangeMusicVolume");
            default:
                // Accepts only a single lowercase ASCII letter, ";", "space" or "esc". The key is
                // down for one frame, and the settle frames that follow have no keys.
                if (!(words[0].Length == 1 && (char.IsAsciiLetterLower(words[0][0]) || words[0] == ";")) && words[0] != "space" && words[0] != "esc")
                    return "unknown command: " + line;
                EngineLoop.Frame(words[0]);
                Frames(SettleFrames);
                return "";
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Quit; i++)
            EngineLoop.Frame();
    }

    /// <summary>
    /// Keeps Hierarchy order: roots first, each followed by its children.
    /// </summary>
    static IEnumerable<GameObject> Live() => EngineLoop.Hierarchy().Where(o => o.activeInHierarchy);

    /// <summary>Calls a public method on the scene's controller that has it, as a wired UI button would.</summary>
    static string Call(string method)
    {
        // Reversed, so later roots and deeper children are tried first. GetMethod with a type list
        // matches only public methods that take no arguments, and disabled behaviours are passed
        // over.
        var target = Live().Reverse().SelectMany(o => o.GetComponents<MonoBehaviour>())
            .FirstOrDefault(b => b.enabled && b.GetType().GetMethod(method, Type.EmptyTypes) != null);
        if (target == null)
            return "nothing in the scene has " + method;
        target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
        Frames(SettleFrames);
        return "";
    }

    public static string Screen()
    {
        var lines = new List<string> { "[" + EngineLoop.sceneName + "]" };
        var rows = new List<LineController>();
        // Popper rows are gathered apart from the other lines and printed afterwards, top row
        // first by y.
        foreach (var root in EngineLoop.Roots())
            Describe(root, lines, rows);
        foreach (var row in rows.OrderByDescending(r => r.transform.position.y))
            lines.Add("row y=" + Number(row.transform.position.y) + " scale " + Number(row.transform.localScale.x)
                + " alpha " + Number(row.Poppers[0].GetComponent<Image>().color.a) + ": "
                + string.Join(" ", row.Poppers.Select(p => p.ControlImage.gameObject.activeSelf ? p.ControlImage.sprite.name : p.IsPopped ? "*" : "-")));
        var audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
        if (audio != null)
        {
            lines.Add("music: " + audio.MusicSource.clip?.name + (audio.MusicSource.isPlaying ? " playing" : "") + ", volume " + Number(audio.MusicSource.volume));
            // Shows the last clip the SFX source was told to play, or an empty name when it has
            // played nothing.
            lines.Add("sfx: " + audio.SFXSource.played.LastOrDefault()?.name + ", pitch " + Number(audio.SFXSource.pitch) + ", volume " + Number(audio.SFXSource.volume));
        }
        if (!Cursor.visible)
            lines.Add("cursor hidden");
        return string.Join(Environment.NewLine, lines);
    }

    static void Describe(GameObject o, List<string> lines, List<LineController> rows)
    {
        // An inactive object hides its whole subtree, whatever the children's own flags say.
        if (!o.activeSelf)
            return;
        // A row's children are not described line by line; Screen prints the row as one line.
        if (o.GetComponent<LineController>() is LineController row)
        {
            rows.Add(row);
            return;
        }
        // Empty or disabled text prints nothing. The alpha is appended only below 1.
        if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text && text.enabled && text.text != "")
            lines.Add(o.name + ": \"" + text.text + "\"" + Alpha(text.color));
        if (o.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
            lines.Add(o.name + ": " + image.sprite.name + (image.fillAmount < 1 ? " fill " + Number(image.fillAmount) : "") + Alpha(image.color));
        if (o.GetComponent<Slider>() is Slider slider && slider.enabled)
            lines.Add(o.name + ": slider " + Number(slider.value));
        for (int i = 0; i < o.transform.childCount; i++)
            Describe(o.transform.GetChild(i).gameObject, lines, rows);
    }

    static string Alpha(Color color) => color.a < 1 ? " alpha " + Number(color.a) : "";

    /// <summary>
    /// Prints at most two decimals in invariant culture: 0.333 gives "0.33", 1 gives "1" and 2.5
    /// gives "2.5".
    /// </summary>
    static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
