/*
 * End screen for the endless mode: it plays a lose sound, shows GameManager's current score and
 * returns to the menu on RPressed, zeroing the score on the way out. Score display and
 * subscription wait in Update until InputManager.Instance exists.
 */
using Cysharp.Threading.Tasks;
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class InfiniteLooseController : MonoBehaviour
{
    [SerializeField]
    private string _sceneQuit = "MainMenu";

    [Header("Parameters")]
    [SerializeField]
    private TextMeshProUGUI _scoreText;

    bool _isInit = false;

    void Start()
    {
        Cursor.visible = true;

        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.loose, 0.8f, 1.2f);

        // Stays empty until the deferred setup in Update fills in the score.
        _scoreText.text = "";
    }

    private void Update()
    {
        if (!_isInit && InputManager.Instance != null)
        {
            InputManager.Instance.RPressed += Quit;
            _scoreText.text = GameManager.Instance.CurrentScore.ToString();

            _isInit = true;
        }
    }

    #region Methods
    public void Quit()
    {
        // Zeroed before leaving so the next run starts from 0.
        GameManager.Instance.CurrentScore = 0;

        ResetEvent();
        SceneManager.LoadScene(_sceneQuit);
    }

    public void HoverButton()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.ButtonSFX);
    }

    private void ResetEvent()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.ButtonSFX);
        InputManager.Instance.Reset();
    }
    #endregion
}
