/*
 * Tracks a charge meter that fills one step per Gain call up to GameManager's BurstNeed, and once
 * full lets Space (or a direct Burst call) trigger the popper spawner's burst. Burst empties the
 * meter, plays three sounds and starts a two-stage UI animation. First the burst image slides
 * along a curve, and at 30% of that slide the confetti image starts its own slide. Update drives
 * both slides and the Space check, and skips them while GameManager reports a pause.
 */
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BurstController : MonoBehaviour
{
    #region Parameters
    [Header("Parameters")]

    [SerializeField]
    private Image _imageFill;
    [SerializeField]
    private Image _imageBurstTitle;
    [SerializeField]
    private Image _imageControls;

    [Space]
    [Header("Burst")]

    [SerializeField]
    private Image _imageBurst;
    [SerializeField]
    private RectTransform _startPositionBurst;
    [SerializeField]
    private RectTransform _endPositionBurst;
    [SerializeField]
    private float _burstDuration;
    [SerializeField]
    private AnimationCurve _burstCurve;

    [Space]
    [Header("Confetti")]

    [SerializeField]
    private Image _imageConfetti;
    [SerializeField]
    private RectTransform _startPositionConfetti;
    [SerializeField]
    private RectTransform _endPositionConfetti;
    [SerializeField]
    private float _confettiDuration;
    [SerializeField]
    private AnimationCurve _confettiCurve;

    [Space]
    [Header("Debug")]

    [SerializeField]
    private float _currentInt = 0;
    [SerializeField]
    private float _intToUnlock;
    /// <summary>
    /// Elapsed seconds of each slide, reset to zero by Burst and advanced by deltaTime in the
    /// matching effect method.
    /// </summary>
    private float _confettiTimer;
    private float _burstTimer;
    [SerializeField]
    private bool _activeBurst;
    [SerializeField]
    private bool _activeConfetti;
    #endregion
    #region MonoCallBack
    /// <summary>
    /// Registers itself so other code can reach it through GameManager.Instance.BurstController;
    /// the threshold is read only once here, so later changes to BurstNeed are not picked up.
    /// </summary>
    void Start()
    {
        //Manager
        GameManager.Instance.BurstController = this;

        _intToUnlock = GameManager.Instance.BurstNeed;

        //UI
        _imageControls.enabled = false;
        _imageBurst.enabled = true;
        _imageConfetti.enabled = true;

        //Setup
        _imageBurst.GetComponent<RectTransform>().anchoredPosition = _startPositionBurst.anchoredPosition;
        _imageConfetti.GetComponent<RectTransform>().anchoredPosition = _startPositionConfetti.anchoredPosition;

        //Update
        UpdateImage();
    }
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Space) && !GameManager.Instance.IsInPause)
        {
            Burst();
        }

        if (_activeBurst && !GameManager.Instance.IsInPause)
        {
            BurstEffect();
        }
        if (_activeConfetti && !GameManager.Instance.IsInPause)
        {
            ConfettiEffect();
        }
    }

    #endregion
    #region Methods
    public void Gain()
    {
        // Once full, further gains are ignored, so _currentInt never passes _intToUnlock; with a
        // threshold of 5 the fifth call fills the bar and shows the controls hint, and a sixth
        // does nothing.
        if (_currentInt >= _intToUnlock)
        {
            return;
        }
        _currentInt++;
        UpdateImage();

        if (_currentInt >= _intToUnlock)
        {
            _imageControls.enabled = true;
        }
    }
    void UpdateImage()
    {
        // Fill is the charged share, e.g. 3 of 5 gives 0.6.
        _imageFill.fillAmount = _currentInt / _intToUnlock;
    }

    public void Burst()
    {
        // Pressing Space before the meter is full has no effect.
        if (_currentInt < _intToUnlock) { return; }

        // Snapping both images back lets a new burst restart the slides even if the previous ones
        // are still moving.
        _imageBurst.GetComponent<RectTransform>().anchoredPosition = _startPositionBurst.anchoredPosition;
        _imageConfetti.GetComponent<RectTransform>().anchoredPosition = _startPositionConfetti.anchoredPosition;

        GameManager.Instance.PopperSpawnerController.Burst();

        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.popExplodes, 0.8f, 1.2f);
        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.Burst, 0.8f, 1.2f);
        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.yeah, 0.8f, 1.2f);

        _burstTimer = 0;
        // The confetti timer is cleared here, but the confetti slide itself is only switched on
        // later by BurstEffect.
        _confettiTimer = 0;
        _imageControls.enabled = false;
        _currentInt = 0;
        _activeBurst = true;

        UpdateImage();
    }


    void BurstEffect()
    {
        _burstTimer += Time.deltaTime;

        // Linear progress from 0 to 1, e.g. with a 2 s duration, 0.6 s in gives 0.3; the clamp
        // holds it at 1 past the end so the image stops on the end anchor.
        float factor = Mathf.Clamp01(_burstTimer / _burstDuration);

        // The curve turns linear progress into the easing weight for the lerp; Vector2.Lerp clamps
        // that weight to 0..1.
        float t = _burstCurve.Evaluate(factor);

        Vector2 newPosition = Vector2.Lerp(_startPositionBurst.anchoredPosition, _endPositionBurst.anchoredPosition, t);
        _imageBurst.GetComponent<RectTransform>().anchoredPosition = newPosition;

        // Fires once at 30% progress; the !_activeConfetti check keeps the sound from replaying
        // every frame.
        if (factor >= 0.3f && !_activeConfetti)
        {
            AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.confetti, 0.8f, 1.2f);
            _activeConfetti = true;
        }

        // The image stays at the end anchor until the next Burst moves it back.
        if (factor >= 1)
        {
            _activeBurst = false;
        }
    }

    /// <summary>
    /// Same timing scheme as BurstEffect, with its own duration and curve, and stops itself at full
    /// progress.
    /// </summary>
    void ConfettiEffect()
    {
        _confettiTimer += Time.deltaTime;

        float factor = Mathf.Clamp01(_confettiTimer / _confettiDuration);

        float t = _confettiCurve.Evaluate(factor);

        Vector2 newPosition = Vector2.Lerp(_startPositionConfetti.anchoredPosition, _endPositionConfetti.anchoredPosition, t);
        _imageConfetti.GetComponent<RectTransform>().anchoredPosition = newPosition;

        if (factor >= 1)
        {
            _activeConfetti = false;
        }
    }

    #endregion
}
