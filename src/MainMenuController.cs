/*
 * Drives the main menu: at start it shows button sprites for the current control layout and
 * restarts the menu music unless it is already playing, and on the first update it binds the A, Z,
 * R and E key events to play, settings, credits and quit. Each action plays the button sound and
 * resets the input manager before loading its scene or quitting.
 */
using System.Collections.Generic;
using Engine.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
  [SerializeField] private string _scenePlay = "Solo";
  [SerializeField] private string _sceneSettings = "SettingsMenu";
  [SerializeField] private string _sceneCredits = "CreditsMenu";
  [SerializeField] private string _currentScene = "MainMenu";

  [Space]
  [Header("Langage")]
  [SerializeField] private Sprite[] _spriteVF;
  [SerializeField] private Sprite[] _spriteVA;
  [SerializeField] private Image[] _images;

  /// <summary>
  /// Guards the key bindings so each handler is added only once.
  /// </summary>
  private bool _isInit = false;

  private void Start()
  {
    UpdateSpirteControl();
    Cursor.visible = true;

    // Restarting is skipped when the menu clip is already playing, so it continues without a
    // restart.
    if(Singleton<AudioManager>.Instance.MusicSource.clip != Singleton<AudioManager>.Instance.MusicMenu || !Singleton<AudioManager>.Instance.MusicSource.isPlaying)
    {
      Singleton<AudioManager>.Instance.MusicSource.clip = Singleton<AudioManager>.Instance.MusicMenu;
      Singleton<AudioManager>.Instance.MusicSource.Play();
    }
  }

  private void UpdateSpirteControl()
  {
    List<Sprite> sprites = new List<Sprite>();

    switch(Singleton<InputManager>.Instance.Controls)
    {
      case EControls.VF   : sprites.AddRange(_spriteVF); break;
      case EControls.VA   : sprites.AddRange(_spriteVA); break;
    }

    // Each image takes the sprite at its index, so the chosen sprite array must have at least as
    // many entries as _images.
    for( int i = 0; i < _images.Length; ++i)
      _images[i].sprite = sprites[i];
  }

  private void Update()
  {
    if(!_isInit && Singleton<InputManager>.Instance != null)
    {
      Singleton<InputManager>.Instance.APressed += Play;
      Singleton<InputManager>.Instance.ZPressed += Settings;
      Singleton<InputManager>.Instance.RPressed += Credits;
      Singleton<InputManager>.Instance.EPressed += Quit;
      _isInit = true;
    }
  }

  public void Play()
  {
    ResetEvent();
    SceneManager.LoadScene(_scenePlay);
  }

  public void Settings()
  {
    ResetEvent();
    SceneManager.LoadScene(_sceneSettings);
  }

  public void Credits()
  {
    ResetEvent();
    SceneManager.LoadScene(_sceneCredits);
  }

  public void Quit()
  {
    ResetEvent();
    Application.Quit();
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
