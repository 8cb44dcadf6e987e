/*
 * Runs the same manager start-up as the normal loader, then opens the scene named in the inspector
 * unless that name is "none".
 */
using UnityEngine;
using Engine.Utils;
using UnityEngine.SceneManagement;

public class DebugGameLoader : MonoBehaviour
{
    [SerializeField] private string _nameScene;
    private void Start()
    {
        Singleton<AudioManager>.Instance.Initialize();
        Singleton<GameManager>.Instance.Initialize();
        Singleton<InputManager>.Instance.Init();

        if(_nameScene != "none")
            SceneManager.LoadScene(_nameScene);
    }
}
