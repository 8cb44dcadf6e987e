/*
 * Initialises the audio, game and input managers in that order, then loads the scene at build
 * index 1 asynchronously.
 */
using Engine.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    private void Start()
    {
        Singleton<AudioManager>.Instance.Initialize();
        Singleton<GameManager>.Instance.Initialize();
        Singleton<InputManager>.Instance.Init();
        
        SceneManager.LoadSceneAsync(1);
    }
}
