/*
 * Runs the settings screen. Sliders show and change the two AudioManager volumes, and buttons
 * switch the InputManager control map. The R key, bound once InputManager exists, returns to the
 * main menu after the button sound and an input reset.
 */
using Engine.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    [SerializeField] private string _sceneQuit = "MainMenu";
    [SerializeField] private Slider _sliderSFX;
    [SerializeField] private Slider _sliderMusic;

    private bool _isInit;

    private void Start()
    {
        // The sliders start from the sources' current volumes, so they reflect earlier changes
        // rather than the serialized defaults.
        _sliderMusic.value = Singleton<AudioManager>.Instance.MusicSource.volume;
        _sliderSFX.value = Singleton<AudioManager>.Instance.SFXSource.volume;
    }

    private void Update()
    {
        if (!_isInit)
        {
            if (Singleton<InputManager>.Instance != null)
            {
                // The key is bound only once, guarded by _isInit.
                Singleton<InputManager>.Instance.RPressed += Quit;
                _isInit = true;
            }
        }
        
    }
    
    public void ChangeVFControl()
    {
        Singleton<InputManager>.Instance.ChangeControlMap(EControls.VF);

        
    }
    
    public void ChangeVAControl()
    {
        Singleton<InputManager>.Instance.ChangeControlMap(EControls.VA);
    }
    
    public void ChangeSFXVolume()
    {
        Singleton<AudioManager>.Instance.UpdateSFXVolume(_sliderSFX.value);
        // A pop plays right after the new volume is applied so the level can be heard.
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.PoppedSimple);
    }
    
    public void ChangeMusicVolume()
    {
        Singleton<AudioManager>.Instance.UpdateMusicVolume(_sliderMusic.value);
    }

    public void Quit()
    {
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
