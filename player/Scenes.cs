// Stand-in for the game's Unity scenes: each is built in code with only the objects and inspector
// values that its controllers read. Art is a blank placeholder named after what it shows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// EngineLoop.Open runs each builder after the unkept objects are gone and wakes the new roots only
/// when the builder returns. That is why Set can fill inspector fields here before any Awake runs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both layouts list twenty keys in the same order, so index i matches across them: A with Q, Z
    /// with W, M with ";". Every popper receives both sprite arrays.
    /// </summary>
    static readonly string[] KeysVF = "A Z E R T Y U I O P Q S D F G H J K L M".Split(' ');
    static readonly string[] KeysVA = "Q W E R T Y U I O P A S D F G H J K L ;".Split(' ');

    /// <summary>Fills the build list: 0 Loader (with DebugGameLoader when a scene is named), 1 MainMenu, then by name.</summary>
    public static void Register(string debugScene)
    {
        // Clearing first keeps the indices fixed across calls. The Add order is the build index
        // that LoadSceneAsync reads: Loader 0, MainMenu 1, Solo 2, SettingsMenu 3, and so on.
        EngineLoop.scenes.Clear();
        EngineLoop.buildList.Clear();
        Add("Loader", () => Loader(debugScene));
        Add("MainMenu", MainMenu);
        Add("Solo", Solo);
        Add("SettingsMenu", SettingsMenu);
        Add("CreditsMenu", () => Credits("credits", "MainMenu"));
        Add("HTPTimer", () => Credits("htpTimer", "Solo"));
        Add("HTPInfinite", () => Credits("htpInfinite", "Solo"));
        Add("HTPMulti", () => Credits("htpMulti", "Solo"));
        Add("Timer", Timer);
        Add("Infinite", Infinite);
        Add("Multi", Multi);
        // The score scenes hold only their controller and its text fields, with empty text.
        Add("TimerScore", () => Set(Controller<TimerScoreController>(), "_scoreText", Text("score", null)));
        Add("InfiniteLoose", () => Set(Controller<InfiniteLooseController>(), "_scoreText", Text("score", null)));
        Add("MultiScore", () => Set(Set(Controller<MultiScoreControllerScore>(), "_scoreTextJ1", Text("scoreJ1", null)), "_scoreTextJ2", Text("scoreJ2", null)));
    }

    static void Add(string name, System.Action build)
    {
        // A repeated name replaces the builder in the dictionary but is appended to the build list
        // again.
        EngineLoop.scenes[name] = build;
        EngineLoop.buildList.Add(name);
    }

    static void Loader(string debugScene)
    {
        var managers = new GameObject("Managers");
        var audio = managers.AddComponent<AudioManager>();
        Set(audio, "_musicAudioSource", managers.AddComponent<AudioSource>());
        Set(audio, "_sfxAudioSource", managers.AddComponent<AudioSource>());
        // Every private instance field of type AudioClip gets a placeholder named after the field
        // without its leading underscores, so "_x" plays as "x".
        foreach (var field in typeof(AudioManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(audio, new AudioClip { name = field.Name.TrimStart('_') });
        // _pops is an array, so the loop above skips it and it is filled here with three clips.
        Set(audio, "_pops", new[] { "pop1", "pop2", "pop3" }.Select(n => new AudioClip { name = n }).ToArray());
        managers.AddComponent<GameManager>();
        var playerInput = managers.AddComponent<PlayerInput>();
        // The input actions come from a resource named "Controls.inputactions" embedded in
        // InputManager's assembly. Without it, StreamReader has no stream to read.
        using (var actions = new StreamReader(typeof(InputManager).Assembly.GetManifestResourceStream("Controls.inputactions")))
            playerInput.actions = InputActionAsset.FromJson(actions.ReadToEnd());
        // PlayerInput already has its actions by the time InputManager's field points at it.
        Set(managers.AddComponent<InputManager>(), "_playerInput", playerInput);
        // With no scene name the loader is GameLoader. Otherwise DebugGameLoader is used, with the
        // name in _nameScene.
        if (debugScene == null)
            new GameObject("Loader").AddComponent<GameLoader>();
        else
            Set(new GameObject("Loader").AddComponent<DebugGameLoader>(), "_nameScene", debugScene);
    }

    static void MainMenu()
    {
        // Four hints and four key sprites per layout, paired by position: play with A or Q, quit
        // with E.
        Hints(Controller<MainMenuController>(), "A Z R E", "Q W R E", "play", "settings", "credits", "quit");
        var title = Image("title", null, "title");
        title.gameObject.AddComponent<Hover>();
        title.gameObject.AddComponent<Scale>();
    }

    /// <summary>
    /// Seven hints, each paired in order with one of the seven keys of each layout.
    /// </summary>
    static void Solo()
        => Hints(Controller<SelecModeController>(), "A Z E R I O P", "Q W E R I O P", "timer", "infinite", "multi", "back", "howToPlayTimer", "howToPlayInfinite", "howToPlayMulti");

    static void SettingsMenu()
        => Set(Set(Controller<SettingsController>(), "_sliderSFX", Slider("sfx", null)), "_sliderMusic", Slider("music", null));

    /// <summary>
    /// The picture prefix picks both sprites: "credits" gives "creditsVF" and "creditsVA".
    /// sceneQuit names the scene to return to.
    /// </summary>
    static void Credits(string picture, string sceneQuit)
    {
        var credits = Controller<CreditsController>();
        Set(credits, "_background", Image("picture", null, null));
        Set(credits, "_imageVF", Sprite(picture + "VF"));
        Set(credits, "_imageVA", Sprite(picture + "VA"));
        Set(credits, "_sceneQuit", sceneQuit);
    }

    static void Timer()
    {
        // One inactive holder serves both the row prefab and the score markers.
        var prefabs = Prefabs();
        Spawner(prefabs, "_modeTimer");
        var score = Controller<ScoreController>();
        Set(score, "_scoreText", Text("scoreTitle", null, "Score"));
        Set(score, "_scoreNumberText", Text("score", null));
        Set(score, "_spawnpoint", Point("scoreMarkers", 0, 450));
        Markers(score, prefabs);
        // The timer text starts at "02:00"; the controller takes an array of texts.
        Set(Controller<TimerController>(), "_timerText", new[] { Text("timer", null, "02:00") });
        Pause();
    }

    static void Infinite()
    {
        Spawner(Prefabs(), "_modeInfinite");
        // This ScoreController gets only its mode flag; none of its text fields or markers are
        // set.
        Set(Controller<ScoreController>(), "_modeInfite", true);
        // Three hearts, heart1 to heart3, all showing the sprite "heart".
        Set(Controller<LifeController>(), "_lifes", Enumerable.Range(1, 3).Select(i => Image("heart" + i, null, "heart")).ToArray());
        var burst = Controller<BurstController>();
        Set(burst, "_imageFill", Image("burstFill", null, "burstFill"));
        Set(burst, "_imageBurstTitle", Image("burstTitle", null, "burstTitle"));
        Set(burst, "_imageControls", Image("burstControls", null, "space"));
        // Burst and Confetti are built alike, for example "_imageBurst", "_startPositionBurst" and
        // "_burstDuration". Each moves from (-600, 200) to (600, 200) over 1 s on a linear curve
        // from 0 to 1.
        foreach (var part in new[] { "Burst", "Confetti" })
        {
            Set(burst, "_image" + part, Image(part.ToLower(), null, part.ToLower()));
            Set(burst, "_startPosition" + part, Point(part.ToLower() + "Start", -600, 200));
            Set(burst, "_endPosition" + part, Point(part.ToLower() + "End", 600, 200));
            Set(burst, "_" + part.ToLower() + "Duration", 1f);
            Set(burst, "_" + part.ToLower() + "Curve", AnimationCurve.Linear(0, 0, 1, 1));
        }
        Set(Controller<DelayController>(), "_timerImage", Image("delay", null, "delay"));
        Pause();
    }

    static void Multi()
    {
        var prefabs = Prefabs();
        Spawner(prefabs, "_modeMulti");
        var score = Controller<MultiScoreController>();
        Set(score, "_scoreNumberTextJ1", Text("scoreJ1", null));
        Set(score, "_scoreNumberTextJ2", Text("scoreJ2", null));
        // Each player's markers spawn above their own side, at x -300 and 300.
        Set(score, "_spawnpointJ1", Point("markersJ1", -300, 450));
        Set(score, "_spawnpointJ2", Point("markersJ2", 300, 450));
        Markers(score, prefabs);
        // When the time runs out, Multi goes to MultiScore through _sceneScore.
        Set(Set(Controller<TimerController>(), "_timerText", new[] { Text("timer", null, "02:00") }), "_sceneScore", "MultiScore");
        // This controller gets no inspector values.
        Controller<MultiTimerController>();
        Pause();
    }

    /// <summary>The rows of poppers: a line prefab of ten poppers, four spawnpoints (the last below the three shown) and the end above them.</summary>
    static void Spawner(Transform prefabs, string mode)
    {
        var spawner = Controller<PopperSpawnerController>();
        // The line sits under the inactive holder, so it gets no messages until it is cloned into
        // the scene.
        var line = new GameObject("line", prefabs).AddComponent<LineController>();
        var spritesVF = KeysVF.Select(Sprite).ToArray();
        var spritesVA = KeysVA.Select(Sprite).ToArray();
        var poppers = new List<PopperController>();
        for (int i = 0; i < 10; i++)
        {
            var image = Image("popper" + (i + 1), line.transform, "popper");
            // The ten poppers run from x -450 to 450 in steps of 100, popper1 leftmost.
            image.rectTransform.anchoredPosition = new Vector2(i * 100 - 450, 0);
            var popper = image.gameObject.AddComponent<PopperController>();
            Set(popper, "_image", image);
            Set(popper, "_poppedSprite", Sprite("popped"));
            Set(popper, "_controlImage", Image("control", image.transform, null));
            // All ten poppers share the same two sprite arrays.
            Set(popper, "_spriteVF", spritesVF);
            Set(popper, "_spriteVA", spritesVA);
            Set(popper, "_popEffect", Image("effect", image.transform, null));
            Set(popper, "_effectSprites", new[] { Sprite("popEffect1"), Sprite("popEffect2") });
            poppers.Add(popper);
        }
        Set(line, "_poppers", poppers);
        Set(spawner, "_linePrefab", line);
        // The four spawnpoints sit at y 300, 200, 100 and 0, with the end above them at 400.
        Set(spawner, "_spawnpoints", new[] { 300, 200, 100, 0 }.Select(y => Point("spawnpoint", 0, y)).ToList());
        Set(spawner, "_end", Point("end", 0, 400));
        Set(spawner, "_container", Point("rows", 0, 0));
        // _modeTimer is true only for Timer. The next line then sets the chosen mode flag, so in
        // Timer the same field is set twice.
        Set(spawner, "_modeTimer", mode == "_modeTimer");
        Set(spawner, mode, true);
    }

    /// <summary>The "+100" and "-150" marker prefabs of a score controller.</summary>
    static void Markers(MonoBehaviour score, Transform prefabs)
    {
        // "+100" goes to _addScorePos and "-150" to _addScoreMal. Both are text prefabs with an
        // AddScore component under the holder.
        foreach (var (field, label) in new[] { ("_addScorePos", "+100"), ("_addScoreMal", "-150") })
        {
            var marker = Text(label, prefabs, label);
            Set(score, field, marker.gameObject.AddComponent<AddScore>());
        }
    }

    /// <summary>The pause button, the pause panel (hints A settings, Z menu) and the settings panel (sliders, hint R back).</summary>
    static void Pause()
    {
        var pause = Controller<PauseController>();
        var panel = Image("pausePanel", null, "pausePanel").gameObject;
        var settings = Image("settingsPanel", null, "settingsPanel").gameObject;
        // The pause button is a root of its own, outside both panels.
        Set(pause, "_buttonPause", Image("pauseButton", null, "pause").gameObject);
        Set(pause, "_pauseDisplay", panel);
        Set(pause, "_settingDisplay", settings);
        // The sliders sit under the settings panel, so "slide" reaches them only while that panel
        // is active.
        Set(pause, "_sliderSFX", Slider("sfx", settings.transform));
        Set(pause, "_sliderMusic", Slider("music", settings.transform));
        // The hint images are paired in order with the key sprites below: settings A or Q, menu Z
        // or W, back R.
        Set(pause, "_images", new[] { Image("hintSettings", panel.transform, null), Image("hintMenu", panel.transform, null), Image("hintBack", settings.transform, null) });
        Set(pause, "_spriteVF", Sprites("A Z R"));
        Set(pause, "_spriteVA", Sprites("Q W R"));
    }

    /// <summary>A menu's hint images, named hint + what they do, and the key sprites of each layout.</summary>
    static void Hints(MonoBehaviour menu, string keysVF, string keysVA, params string[] hints)
    {
        // Hint names keep a space, as in "hint play". With no sprite they are left out of Screen
        // until one is set.
        Set(menu, "_images", hints.Select(h => Image("hint " + h, null, null)).ToArray());
        Set(menu, "_spriteVF", Sprites(keysVF));
        Set(menu, "_spriteVA", Sprites(keysVA));
    }

    /// <summary>An inactive holder: its prefabs are not in the scene, get no messages and are not found.</summary>
    static Transform Prefabs()
    {
        var holder = new GameObject("prefabs");
        holder.SetActive(false);
        return holder.transform;
    }

    /// <summary>
    /// Each controller gets its own root object, named after its type.
    /// </summary>
    static T Controller<T>() where T : MonoBehaviour, new() => new GameObject(typeof(T).Name).AddComponent<T>();

    static RectTransform Point(string name, float x, float y)
    {
        var point = (RectTransform)new GameObject(name).transform;
        point.anchoredPosition = new Vector2(x, y);
        return point;
    }

    static Image Image(string name, Transform parent, string sprite)
    {
        var image = new GameObject(name, parent).AddComponent<Image>();
        // A null sprite leaves the image blank, and Screen does not list it.
        image.sprite = sprite == null ? null : Sprite(sprite);
        return image;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        // The empty default keeps the text out of Screen until something writes to it.
        var label = new GameObject(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Slider Slider(string name, Transform parent) => new GameObject(name, parent).AddComponent<Slider>();

    /// <summary>
    /// Each call makes a new object, so two sprites with the same name are still distinct.
    /// </summary>
    static Sprite Sprite(string name) => new Sprite { name = name };

    static Sprite[] Sprites(string names) => names.Split(' ').Select(Sprite).ToArray();

    /// <summary>Sets an inspector value, private or inherited.</summary>
    static T Set<T>(T target, string field, object value)
    {
        // Walks from the runtime type up through its base classes with DeclaredOnly, because a
        // private field of a base class is not returned when searching the derived type. A name
        // that no class declares runs past the top of the chain and throws.
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
            type = type.BaseType;
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
        return target;
    }
}
