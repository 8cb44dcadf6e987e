/*
 * Holds the game's two audio sources and every music and effect clip as inspector fields, exposing
 * them through read-only properties so other scripts can pick a clip and hand it back to a play
 * method. Music and effects use separate sources, so their volumes are set independently. Every
 * play method goes through the effects source with PlayOneShot. The randomised ones change that
 * source's pitch, which stays set until the next call overwrites it. Initialize must run before
 * the serialized default volumes reach the sources.
 */
using Engine.Utils;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [Header("Parameters")]
    [SerializeField] private AudioSource _musicAudioSource;
    [SerializeField] private AudioSource _sfxAudioSource;
    
    [Space]
    [Header("Musics")]
    [SerializeField] private AudioClip _musicMenu;
    [SerializeField] private AudioClip _musicTimer;
    [SerializeField] private AudioClip _musicInfinite;
    [SerializeField] private AudioClip _musicMulti;
    
    [Space]
    [Header("SFX_UI")]
    [SerializeField] private AudioClip _buttonSFX;
    
    [Space]
    [Header("SFX_Game")]
    [SerializeField] private AudioClip _poppedSimple;
    [SerializeField] private AudioClip[] _pops;
    [SerializeField] private AudioClip _burst;
    [SerializeField] private AudioClip _confetti;
    [SerializeField] private AudioClip _popExplodes;
    [SerializeField] private AudioClip _win;
    [SerializeField] private AudioClip _loose;
    [SerializeField] private AudioClip _yeah;
    [SerializeField] private AudioClip _hearthFall;
    [SerializeField] private AudioClip _delayEnd;
    
    [Space]
    [Header("Settings")]
    [Range(0f,1f)] [SerializeField] private float _volumeSFX = 0.5f;
    [Range(0f,1f)] [SerializeField] private float _volumeMusic = 0.5f;

    public AudioSource MusicSource => _musicAudioSource;
    public AudioSource SFXSource => _sfxAudioSource;
    
    public AudioClip MusicMenu => _musicMenu;
    public AudioClip MusicTimer => _musicTimer;
    public AudioClip MusicInfinite => _musicInfinite;
    public AudioClip MusicMulti => _musicMulti;
    
    public AudioClip ButtonSFX => _buttonSFX;
    public AudioClip PoppedSimple => _poppedSimple;
    public AudioClip[] Pops => _pops;
    public AudioClip Burst => _burst;
    public AudioClip confetti => _confetti;
    public AudioClip popExplodes => _popExplodes;
    public AudioClip win => _win;
    public AudioClip loose => _loose;
    public AudioClip yeah => _yeah;
    public AudioClip HearthFall => _hearthFall;
    public AudioClip DelayEnd => _delayEnd;
     
    public void Initialize()
    {
        UpdateSFXVolume(_volumeSFX);
        UpdateMusicVolume(_volumeMusic);
    }

    public void UpdateSFXVolume(float volume)
    {
        _sfxAudioSource.volume = volume;
    }
    
    public void UpdateMusicVolume(float volume)
    {
        _musicAudioSource.volume = volume;
    }
    
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so for three clips the index is 0, 1 or 2.
    /// The clips array must hold at least one entry.
    /// </summary>
    public void PlaySoundRandomClip(AudioClip[] clips)
    {
        int index = Random.Range(0, clips.Length);
        
        _sfxAudioSource.PlayOneShot(clips[index]);
    }
    
    public void PlaySoundRandomPitch(AudioClip clip, float min, float max)
    {
        // The float Random.Range, for example 0.8 to 1.2, picks a pitch in that span, and the
        // pitch remains on the source afterwards.
        _sfxAudioSource.pitch = Random.Range(min, max);
        _sfxAudioSource.PlayOneShot(clip);
    }
    
    public void PlaySoundRandomPitchRandomClip(AudioClip[] clips, float min, float max)
    {
        _sfxAudioSource.pitch = Random.Range(min, max);
        
        int index = Random.Range(0, clips.Length);
        _sfxAudioSource.PlayOneShot(clips[index]);
    }
    
    public void PlaySound(AudioClip clip)
    {
        // Pitch goes back to 1 because the randomised methods leave their last pitch on the shared
        // effects source.
        _sfxAudioSource.pitch = 1f;
        _sfxAudioSource.PlayOneShot(clip);
    }
}
