/*
 * End screen for the two-player mode: it plays a win sound, shows both players' scores from
 * GameManager once InputManager.Instance exists, and returns to the menu on RPressed.
 */
using Cysharp.Threading.Tasks;
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class MultiScoreControllerScore : MonoBehaviour
{
    [SerializeField]
    private string _sceneQuit = "MainMenu";

    [Header("Parameters")]
    [SerializeField]
    private TextMeshProUGUI _scoreTextJ1;
    [SerializeField]
    private TextMeshProUGUI _scoreTextJ2;

    bool _isInit = false;

    void Start()
    {
        Cursor.visible = true;

        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.win, 0.8f, 1.2f);

        _scoreTextJ1.text = "";
        _scoreTextJ2.text = "";
    }

    private void Update()
    {
        if (!_isInit && InputManager.Instance != null)
        {
            InputManager.Instance.RPressed += Quit;

            // Filled in only in the deferred setup, so both texts stay blank until then.
            _scoreTextJ1.text = GameManager.Instance.CurrentScoreJ1.ToString();
            _scoreTextJ2.text = GameManager.Instance.CurrentScoreJ2.ToString();

            _isInit = true;
        }
    }

    #region Methods
    public void Quit()
    {
        // Only CurrentScore is zeroed here; CurrentScoreJ1 and CurrentScoreJ2 are left as they
        // are.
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
