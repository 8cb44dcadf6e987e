/*
 * Ends a timed game. It shows the cursor and plays the win sound at a random pitch, then fills in
 * the final score and binds R to quit once InputManager exists. Quitting clears the score, plays
 * the button sound, resets input and loads the main menu.
 */
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerScoreController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField] private TextMeshProUGUI _scoreText;
    [SerializeField] private string _sceneQuit = "MainMenu";

    private bool _isInit;


    private void Start()
    {
        Cursor.visible = true;
        
        Singleton<AudioManager>.Instance.PlaySoundRandomPitch(Singleton<AudioManager>.Instance.win, 0.8f, 1.2f);
        _scoreText.text = "";
        
    }

    private void Update()
    {
        if (!_isInit)
        {
            if (Singleton<InputManager>.Instance != null)
            {
                Singleton<InputManager>.Instance.RPressed += Quit;
                // The score is written here rather than in Start, and only once thanks to _isInit.
                _scoreText.text = Singleton<GameManager>.Instance.CurrentScore.ToString();
                _isInit = true;
            }
        }
    }
    public void Quit()
    {
        Singleton<GameManager>.Instance.CurrentScore = 0;
        ResetEvent();

        SceneManager.LoadScene(_sceneQuit);
    }
    
    public void HoverButton()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.ButtonSFX);
    }
    
    private void ResetEvent()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.ButtonSFX);

        Singleton<InputManager>.Instance.Reset();
    }
}
