/*
 * Pause menu toggled by Escape. Opening sets GameManager.IsInPause, which the other controllers
 * check before their per-frame work. It also saves the input mapping, resets it and binds A to
 * Settings and Z to Menu. Escape or Return closes it by resetting input and restoring the saved
 * mapping. Settings swaps panels and binds R to Quit, which returns to the pause panel and rebinds
 * A and Z. The panel also holds volume sliders and sprites that follow the control language.
 */
using Cysharp.Threading.Tasks;
using Engine.Utils;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class PauseController : MonoBehaviour
{
    [SerializeField]
    private string _sceneMenu = "MainMenu";

    [Header("Parameters")]
    [SerializeField]
    private GameObject _buttonPause;
    [SerializeField]
    private GameObject _pauseDisplay;
    [SerializeField]
    private GameObject _settingDisplay;

    [SerializeField]
    private Slider _sliderSFX;
    [SerializeField]
    private Slider _sliderMusic;

    [Space]
    [Header("Langage")]
    [SerializeField]
    private Sprite[] _spriteVF;
    [SerializeField]
    private Sprite[] _spriteVA;
    /// <summary>
    /// _images[i] takes sprite i of the chosen array, so each sprite array needs at least as many
    /// entries as _images.
    /// </summary>
    [SerializeField]
    private Image[] _images;

    [Header("Debug")]
    [SerializeField]
    private bool _isActive;

    #region MonoCallBack
    void Start()
    {
        _pauseDisplay.SetActive(false);
        _settingDisplay.SetActive(false);

        UpdateSpirteControl();
    }
    void Update()
    {
        // The first Escape opens the menu and the next closes it; only one branch runs per frame.
        if (Input.GetKeyDown(KeyCode.Escape) && !_isActive)
        {
            OpenPause();
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && _isActive)
        {
            _pauseDisplay.SetActive(false);
            _settingDisplay.SetActive(false);

            // Same closing steps as Return: Reset first, then SetMapping brings back the mapping
            // saved on opening.
            InputManager.Instance.Reset();
            InputManager.Instance.SetMapping();

            GameManager.Instance.IsInPause = false;
            _buttonPause.SetActive(true);
            _isActive = false;
            Cursor.visible = false;
        }
    }

    #endregion

    #region Methods

    public void OpenPause()
    {
        _isActive = true;

        GameManager.Instance.IsInPause = true;

        // The mapping is saved before Reset so it can be restored on close.
        InputManager.Instance.SavesMapping();
        InputManager.Instance.Reset();
        InputManager.Instance.APressed += Settings;
        InputManager.Instance.ZPressed += Menu;

        // The sliders are set from the live volumes before the panel is shown, so they open at the
        // current levels.
        _sliderMusic.value = AudioManager.Instance.MusicSource.volume;
        _sliderSFX.value = AudioManager.Instance.SFXSource.volume;

        _pauseDisplay.SetActive(true);
        Cursor.visible = true;
    }
    public void Settings()
    {
        ResetEvent();
        _pauseDisplay.SetActive(false);
        _settingDisplay.SetActive(true);
        // R is bound only while the settings panel is open.
        InputManager.Instance.RPressed += Quit;
    }

    public void Menu()
    {
        // Takes back the mapping saved on opening, for ResetEvent to drop, so that no later pause
        // restores this game's keys.
        InputManager.Instance.SetMapping();
        ResetEvent();

        GameManager.Instance.IsInPause = false;
        SceneManager.LoadScene(_sceneMenu);
    }

    public void Return()
    {
        _pauseDisplay.SetActive(false);
        _settingDisplay.SetActive(false);
        InputManager.Instance.Reset();
        GameManager.Instance.IsInPause = false;
        _isActive = false;
        Cursor.visible = false;

        InputManager.Instance.SetMapping();
    }
    public void Quit()
    {
        // Resetting and then binding A and Z again gives the same pause bindings that OpenPause
        // set.
        InputManager.Instance.Reset();
        _settingDisplay.SetActive(false);
        _pauseDisplay.SetActive(true);
        InputManager.Instance.APressed += Settings;
        InputManager.Instance.ZPressed += Menu;
    }


    private void UpdateSpirteControl()
    {
        List<Sprite> currentSpriteList = new List<Sprite>();

        // Picks the sprite set for the current control language.
        switch (InputManager.Instance.Controls)
        {
            case EControls.VF:

                currentSpriteList.AddRange(_spriteVF);
                break;
            case EControls.VA:

                currentSpriteList.AddRange(_spriteVA);
                break;
        }


        for (int i = 0; i < _images.Length; i++)
        {
            _images[i].sprite = currentSpriteList[i];
        }
    }

    /// <summary>
    /// The sprites are refreshed right after the control map changes so the icons match it.
    /// </summary>
    public void ChangeVFControl()
    {
        InputManager.Instance.ChangeControlMap(EControls.VF);
        UpdateSpirteControl();
    }

    public void ChangeVAControl()
    {
        InputManager.Instance.ChangeControlMap(EControls.VA);
        UpdateSpirteControl();
    }

    /// <summary>
    /// Slider callbacks pass the slider value straight to AudioManager.
    /// </summary>
    public void ChangeSFXVolume()
    {
        AudioManager.Instance.UpdateSFXVolume(_sliderSFX.value);
    }

    public void ChangeMusicVolume()
    {
        AudioManager.Instance.UpdateMusicVolume(_sliderMusic.value);
    }
    public void HoverButton()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.ButtonSFX);
    }

    public void ResetEvent()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.ButtonSFX);
        InputManager.Instance.Reset();
    }
    #endregion
}
