/*
 * Shows the credits screen with a background picked from the current control language and loads
 * the menu scene when the input manager raises RPressed. The subscription is retried each frame in
 * Update until InputManager.Instance exists, and _isInit keeps it to a single subscription.
 */
using Cysharp.Threading.Tasks;
using Engine.Utils;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class CreditsController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField]
    private string _sceneQuit = "MainMenu";

    [SerializeField]
    private Image _background;

    [Space]
    [Header("Langage")]
    [SerializeField]
    private Sprite _imageVA;
    [SerializeField]
    private Sprite _imageVF;

    private bool _isInit = false;

    private void Start()
    {
        // Any control value other than VF gets the VA image.
        if (InputManager.Instance.Controls == EControls.VF)
        {
            _background.sprite = _imageVF;
        }
        else
        {
            _background.sprite = _imageVA;
        }
    }

    private void Update()
    {
        if (!_isInit && InputManager.Instance != null)
        {
            InputManager.Instance.RPressed += Quit;

            _isInit = true;
        }
    }

    #region Methods
    public void Quit()
    {
        // ResetEvent runs before LoadScene, so the click sound and input reset happen while this
        // object still exists.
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
