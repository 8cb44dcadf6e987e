// Stand-in for the rest of the Unity engine that src/ uses: input keys, audio, sprites, attributes,
// Debug, Application, Cursor and Canvas. There is no sound device or renderer: each keeps its state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape }

    public static class Input
    {
        /// <summary>True in the frame the player pressed that key only.</summary>
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keys.Contains(key == KeyCode.Space ? "space" : "esc");
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => EngineLoop.quitRequested = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Canvas : Behaviour
    {
        /// <summary>Positions are always current here, so there is nothing to update.</summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>A blank placeholder: only its name says what it shows.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>A silent placeholder: only its name says what it plays.</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Keeps what it was last told to play, and every clip it was told to play, in order.</summary>
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new();

        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
        public UnityEngine.Color color { get; set; } = UnityEngine.Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads complete at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);

        public static void LoadSceneAsync(int sceneBuildIndex) => EngineLoop.LoadScene(EngineLoop.buildList[sceneBuildIndex]);
    }
}

// Imported by src/ but nothing of them is called: declared empty.
namespace UnityEngine.Audio { }
namespace UnityEngine.Video { }
namespace Cysharp.Threading.Tasks { }
