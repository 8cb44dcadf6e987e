/*
 * Drives the mode-selection menu from keyboard events. Once InputManager exists, seven keys are
 * bound to start a timer, infinite or multiplayer game, open one of three how-to-play scenes, or
 * go back. Before any scene change, ResetEvent plays the button sound and resets InputManager.
 * Starting a game also switches the music, resets the relevant scores and hides the cursor. On
 * Start, the on-screen key images are swapped to the sprite set for the current control scheme.
 */
using System.Collections.Generic;
using Engine.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelecModeController : MonoBehaviour
{
    [SerializeField] private string _sceneTimer= "Timer";
    [SerializeField] private string _sceneInfinite= "Infinite";
    [SerializeField] private string _sceneMulti= "Multi"; 
    [SerializeField] private string _sceneQuit= "MainMenu";
    
    [Space]
    [Header("HowToPlay")]
    [SerializeField] private string _sceneHTPTimer= "HTPTimer";
    [SerializeField] private string _sceneHTPInfinite= "HTPInfinite";
    [SerializeField] private string _sceneHTPMulti= "HTPMulti";
    
    [Space]
    [Header("Langage")]
    [SerializeField] private Sprite[] _spriteVF;
    [SerializeField] private Sprite[] _spriteVA;
    [SerializeField] private Image[] _images;
    
    
    bool _isInit;

    private void Start()
    {
        UpdateSpirteControl();
    }

    private void UpdateSpirteControl()
    {
        // Sprites are copied in order, so image i shows sprite i of the chosen set. Each sprite
        // array therefore needs at least as many entries as _images.
        List<Sprite> tempList = new List<Sprite>();
        EControls controls = Singleton<InputManager>.Instance.Controls;
        
        switch (controls)
        {
            case EControls.VF:
                tempList.AddRange(_spriteVF);
                break;
                
            case EControls.VA:
                tempList.AddRange(_spriteVA);
                break;
        }
        
        for (int i = 0; i < _images.Length; i++)
        {
            _images[i].sprite = tempList[i];
        }

    }
    private void Update()
    {

        // Subscription waits until the InputManager instance exists, then happens once, guarded by
        // _isInit.
        if (!_isInit)
        {
            if (Singleton<InputManager>.Instance != null)
            {
                Singleton<InputManager>.Instance.APressed += Timer;
                Singleton<InputManager>.Instance.ZPressed += Infinite;
                Singleton<InputManager>.Instance.EPressed += Multi;
                Singleton<InputManager>.Instance.RPressed += Quit;
                
                Singleton<InputManager>.Instance.IPressed += HTPTimer;
                Singleton<InputManager>.Instance.OPressed += HTPInfinite;
                Singleton<InputManager>.Instance.PPressed += HTPMulti;
                
                _isInit = true;
            }
        }
    }

    public void HTPTimer()
    {
        ResetEvent();

        SceneManager.LoadScene(_sceneHTPTimer);
    }
    
    public void HTPInfinite()
    {
        ResetEvent();

        SceneManager.LoadScene(_sceneHTPInfinite);
    }
    
    public void HTPMulti()
    {
        ResetEvent();

        SceneManager.LoadScene(_sceneHTPMulti);
    }
    
    public void Timer()
    {
        // The game's music is set and started on the AudioManager music source before the scene
        // loads.
        Singleton<AudioManager>.Instance.MusicSource.clip = Singleton<AudioManager>.Instance.MusicTimer;
        Singleton<AudioManager>.Instance.MusicSource.Play();
        
        Singleton<GameManager>.Instance.CurrentScore = 0;
        
        Cursor.visible = false;

        ResetEvent();

       SceneManager.LoadScene(_sceneTimer);
    }
    
    public void Infinite()
    {
        Singleton<AudioManager>.Instance.MusicSource.clip = Singleton<AudioManager>.Instance.MusicInfinite;
        Singleton<AudioManager>.Instance.MusicSource.Play();
        
        Singleton<GameManager>.Instance.CurrentScore = 0;

        Cursor.visible = false;

        ResetEvent();

        // Infinite mode is the only one here that refills lives, setting them to MaxLife.
        Singleton<GameManager>.Instance.Life = Singleton<GameManager>.Instance.MaxLife;

         SceneManager.LoadScene(_sceneInfinite);
    }

    public void Multi()
    {
        Singleton<AudioManager>.Instance.MusicSource.clip = Singleton<AudioManager>.Instance.MusicMulti;
        Singleton<AudioManager>.Instance.MusicSource.Play();
        
        // Multiplayer resets both player scores instead of the single score.
        Singleton<GameManager>.Instance.CurrentScoreJ1 = 0;
        Singleton<GameManager>.Instance.CurrentScoreJ2 = 0;

        Cursor.visible = false;

        ResetEvent();

        SceneManager.LoadScene(_sceneMulti); 
    }

    public void Quit()
    {
        // Quit changes scene without touching the music, scores or cursor.
        ResetEvent();

        SceneManager.LoadScene(_sceneQuit);
    }

    public void HoverButton()
    {
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.ButtonSFX);
    }

    public void ResetEvent()
    {
        // Every menu action goes through here, so the button sound plays on each selection as well
        // as on hover.
        Singleton<AudioManager>.Instance.PlaySound(Singleton<AudioManager>.Instance.ButtonSFX);
        Singleton<InputManager>.Instance.Reset();
    }
}
