/*
 * Two-player score display. UpdateScoreText sets a player's number and starts a scale pulse on it.
 * SpawnAddScore creates a floating popup from the positive or negative prefab under that player's
 * spawn point. Update advances each player's pulse with its own timer and flag, and both pulses
 * share one base scale.
 */
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MultiScoreController : MonoBehaviour
{
    #region Parameters
    [Header("Parameters")]
    [SerializeField]
    private TextMeshProUGUI _scoreText;
    [SerializeField]
    private TextMeshProUGUI _scoreNumberTextJ1;
    [SerializeField]
    private TextMeshProUGUI _scoreNumberTextJ2;

    /// <summary>
    /// Scale reached at the end of a pulse, as a multiple of the base; 1.1 grows the number by 10%.
    /// </summary>
    [SerializeField]
    private float _scoreScaleMult = 1.1f;
    /// <summary>
    /// Seconds one pulse takes.
    /// </summary>
    [SerializeField]
    private float _delayScale = 1f;


    [Space]
    [Header("SpawnScore")]
    [SerializeField]
    private RectTransform _spawnpointJ1;
    [SerializeField]
    private RectTransform _spawnpointJ2;
    [SerializeField]
    private AddScore _addScorePos;
    [SerializeField]
    private AddScore _addScoreMal;

    /// <summary>
    /// Passed to every spawned popup through Init.
    /// </summary>
    [SerializeField]
    private float _delay = 1f;
    [SerializeField]
    private float _speed = 20f;

    #region private
    private float _timerScaleJ1;
    private float _timerScaleJ2;

    private bool _onAnimJ1;
    private bool _onAnimJ2;

    /// <summary>
    /// Captured from J1's text only and used for both players, so both texts are expected to start
    /// at the same scale.
    /// </summary>
    private Vector3 _startScale;

    private RectTransform _rectNumberTextJ1;
    private RectTransform _rectNumberTextJ2;
    #endregion

    #endregion

    #region MonoCallBack

    void Start()
    {
        //Manager
        GameManager.Instance.MultiScoreController = this;

        _rectNumberTextJ1 = _scoreNumberTextJ1.GetComponent<RectTransform>();
        _rectNumberTextJ2 = _scoreNumberTextJ2.GetComponent<RectTransform>();

        _startScale = _rectNumberTextJ1.localScale;

        // Numbers stay blank until the first score update.
        _scoreNumberTextJ1.text = "";
        _scoreNumberTextJ2.text = "";
    }
    void Update()
    {
        if (_onAnimJ1) { AnimJ1(); }
        if (_onAnimJ2) { AnimJ2(); }
    }
    #endregion

    #region Methods
    public void UpdateScoreTextJ1(int score)
    {
        _scoreNumberTextJ1.text = score.ToString();

        // Clearing the timer restarts the pulse from the base scale, even if one is mid-way.
        _timerScaleJ1 = 0f;
        _onAnimJ1 = true;
    }

    public void UpdateScoreTextJ2(int score)
    {
        _scoreNumberTextJ2.text = score.ToString();

        _timerScaleJ2 = 0f;
        _onAnimJ2 = true;
    }

    /// <summary>
    /// True picks the positive prefab, false the other; the instance is placed at the spawn point's
    /// world position and parented to it.
    /// </summary>
    public void SpawnAddScoreJ1(bool value)
    {
        if (value)
        {
            Vector3 pos = _spawnpointJ1.position;
            Instantiate(_addScorePos, pos, Quaternion.identity, _spawnpointJ1).Init(_delay, _speed);
        }
        else
        {
            Vector3 pos = _spawnpointJ1.position;
            Instantiate(_addScoreMal, pos, Quaternion.identity, _spawnpointJ1).Init(_delay, _speed);
        }
    }

    public void SpawnAddScoreJ2(bool value)
    {
        if (value)
        {
            Vector3 pos = _spawnpointJ2.position;
            Instantiate(_addScorePos, pos, Quaternion.identity, _spawnpointJ2).Init(_delay, _speed);
        }
        else
        {
            Vector3 pos = _spawnpointJ2.position;
            Instantiate(_addScoreMal, pos, Quaternion.identity, _spawnpointJ2).Init(_delay, _speed);
        }
    }


    private void AnimJ1()
    {
        // Ends once the timer passes _delayScale, leaving the text at its last enlarged scale
        // until the next update restarts from the base.
        if (_timerScaleJ1 > _delayScale)
        {
            _onAnimJ1 = false;
            return;
        }

        // E.g. with _delayScale 1, a timer of 0.5 and a multiplier of 1.1, the scale is 1.05 times
        // the base.
        _rectNumberTextJ1.localScale = Vector3.Lerp(_startScale, _startScale * _scoreScaleMult, _timerScaleJ1 / _delayScale);
        // The timer is advanced after scaling, so a pulse's first frame uses the base scale.
        _timerScaleJ1 += Time.deltaTime;
    }

    private void AnimJ2()
    {
        if (_timerScaleJ2 > _delayScale)
        {
            _onAnimJ2 = false;
            return;
        }

        _rectNumberTextJ2.localScale = Vector3.Lerp(_startScale, _startScale * _scoreScaleMult, _timerScaleJ2 / _delayScale);
        _timerScaleJ2 += Time.deltaTime;
    }
    #endregion
}
