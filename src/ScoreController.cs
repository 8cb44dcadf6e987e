/*
 * Shows the single-player score and animates it. Each update writes the number, then grows its
 * scale over a short time, and a floating positive or malus marker spawns at a spawn point. The
 * controller registers itself with GameManager on Start, and GameManager then drives it through
 * UpdateScoreText and SpawnAddScore. In infinite mode it still registers but skips all number-text
 * setup and updates.
 */
using Engine.Utils;
using TMPro;
using UnityEngine;

public class ScoreController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField] private TextMeshProUGUI _scoreText;
    [SerializeField] private TextMeshProUGUI _scoreNumberText;
    [SerializeField] private float _scoreScaleMult = 1.1f;
    [SerializeField] private float _delayScale = 1f;
    [SerializeField] private bool _modeInfite;

    [SerializeField] private float _delay = 1f;
    [SerializeField] private float _speed = 20f;
    [Space]
    [Header("SpawnScore")]
    [SerializeField] private RectTransform _spawnpoint;
    [SerializeField] private AddScore _addScorePos;
    [SerializeField] private AddScore _addScoreMal;
    
    private float _timerScale;
    private bool _onAnim;
    
    private Vector3 _startScale;
    
    private RectTransform _rectNumberText;

    public bool ModeInfinite => _modeInfite;
    
    private void Start()
    {
        // Registration comes before the infinite check so GameManager can still read ModeInfinite.
        Singleton<GameManager>.Instance.ScoreController = this;

        if (_modeInfite)
            return;
        
            _rectNumberText = _scoreNumberText.GetComponent<RectTransform>();
            _startScale = _rectNumberText.localScale;
            _scoreNumberText.text = "";

    }

    private void Update()
    {
        if (_onAnim)
            Anim();
    }

    public void UpdateScoreText(int score)
    {
        if (_modeInfite)
            return;
        
        _scoreNumberText.text = score.ToString();
        // Restarting the timer makes each new score replay the grow animation from the original
        // scale.
        _timerScale = 0;
        _onAnim = true;
    }

    public void SpawnAddScore(bool value)
    {
        Vector3 pos;

        if (value)
        {
            pos = _spawnpoint.position;
            // The marker is parented to the spawn point and given the lifetime and speed fields.
            AddScore add = Instantiate(_addScorePos, pos, Quaternion.identity, _spawnpoint);
            add.Init(_delay, _speed);
        }
        else
        {
            pos = _spawnpoint.position;
            AddScore add = Instantiate(_addScoreMal, pos, Quaternion.identity, _spawnpoint);
            add.Init(_delay, _speed);
        }

    }
    
    private void Anim()
    {
        // After _delayScale seconds the animation stops, and the number keeps its enlarged scale.
        if (_timerScale > _delayScale)
        {
            _onAnim = false;
            return;
        }

        // With the defaults, half a second in gives 1.05 times the start scale, reaching 1.1 at
        // one second.
        _rectNumberText.localScale = Vector3.Lerp(_startScale, _startScale * _scoreScaleMult, _timerScale / _delayScale);
        _timerScale += Time.deltaTime;
    }
}
