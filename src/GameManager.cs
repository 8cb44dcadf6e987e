/*
 * Keeps the session state shared between scenes: the single score, two player scores, lives and
 * pause flag, plus references to the scene controllers that display them. Controllers register
 * themselves through the setters, as ScoreController does in its Start. The Update methods change
 * a value first, then ask the matching controller to redraw it. Score methods log "Erreur" instead
 * of drawing when no controller is registered, while the life, burst and delay methods call their
 * controller directly. Mode selection resets scores and lives before each game scene loads.
 */
using Engine.Utils;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    [Header("Parameters")]
    [SerializeField] private int _scoreMult = 100;
    [SerializeField] private int _malusScore = 150;
    [SerializeField] private int _maxLife = 3;
    [SerializeField] private float _burstNeed = 10;

    [Space]
    [Header("Debug")]
    [SerializeField] private ScoreController _scoreController;
    [SerializeField] private LifeController _lifeController;
    [SerializeField] private BurstController _burstController;
    [SerializeField] private DelayController _delayController;
    [SerializeField] private PopperSpawnerController _spawnerController;
    [SerializeField] private MultiScoreController _multiScoreController;
    [SerializeField] private int _currentScore;
    [SerializeField] private int _currentScoreJ1;
    [SerializeField] private int _currentScoreJ2;
    [SerializeField] private int _life;
    [SerializeField] private bool _isInPause;

    /// <summary>
    /// The serialized _maxLife, read when refilling lives.
    /// </summary>
    public int MaxLife => _maxLife;
    
    public bool IsInPause { get => _isInPause; set => _isInPause = value; }

    public MultiScoreController MultiScoreController
    {
        get => _multiScoreController;
        set => _multiScoreController = value;
    }

    public BurstController BurstController
    {
        get => _burstController;
        set => _burstController = value;
    }

    public LifeController LifeController
    {
        get => _lifeController;
        set => _lifeController = value;
    }

    public ScoreController ScoreController
    {
        get => _scoreController;
        set => _scoreController = value;
    }

    public DelayController DelayController
    {
        get => _delayController;
        set => _delayController = value;
    }

    public PopperSpawnerController PopperSpawnerController 
    {
        get => _spawnerController;
        set => _spawnerController = value;
    }
    
    public int Life { get => _life; set => _life = value; }
    
    public float BurstNeed => _burstNeed;
    
    //Score
    public int CurrentScore { get => _currentScore; set => _currentScore = value; }
    public int CurrentScoreJ1 { get => _currentScoreJ1; set => _currentScoreJ1 = value; }
    public int CurrentScoreJ2 { get => _currentScoreJ2; set => _currentScoreJ2 = value; }
    public int ScoreMult => _scoreMult;

    public void Initialize()
    {
        
    }
    
    public void UpdateScore()
    {
       // The score grows even in infinite mode, where only the display below is skipped. Starting
       // from 0 with the default multiplier, one call gives 100.
       _currentScore += _scoreMult;

       if (_scoreController != null)
       {
           // Returning here skips both the text update and the floating marker, matching
           // ScoreController, which skips its number-text setup in that mode.
           if (_scoreController.ModeInfinite)
               return;

           _scoreController.UpdateScoreText(_currentScore);
           _scoreController.SpawnAddScore(true);
       }
       else
           Debug.Log("Erreur");
    }
    /// <summary>
    /// Works like UpdateScore for player one, with no infinite-mode check. The multi controller
    /// shows the new total and a positive marker.
    /// </summary>
    public void UpdateScoreJ1()
    {
        _currentScoreJ1 += _scoreMult;

        if (_multiScoreController != null)
        {
            _multiScoreController.UpdateScoreTextJ1(_currentScoreJ1);
            _multiScoreController.SpawnAddScoreJ1(true);
        }
        else
            Debug.Log("Erreur");
    }
    
    public void UpdateScoreJ2()
    {
        _currentScoreJ2 += _scoreMult;

        if (_multiScoreController != null)
        {
            _multiScoreController.UpdateScoreTextJ2(_currentScoreJ2);
            _multiScoreController.SpawnAddScoreJ2(true);
        }
        else
            Debug.Log("Erreur");
    }
    
    public void UpdateMalusScoreJ1()
    {
        // The penalty floors at zero: with the default 150, a score of 100 becomes -50 and is then
        // set to 0.
        _currentScoreJ1 -= _malusScore;
        
        if (_currentScoreJ1 < 0) 
            _currentScoreJ1 = 0;
        
        if (_multiScoreController != null)
        {
            _multiScoreController.UpdateScoreTextJ1(_currentScoreJ1);
            _multiScoreController.SpawnAddScoreJ1(false);
        }
        else
            Debug.Log("Erreur");
    }
    
    public void UpdateMalusScoreJ2()
    {
        _currentScoreJ2 -= _malusScore;
        
        if (_currentScoreJ2 < 0) 
            _currentScoreJ2 = 0;
        
        if (_multiScoreController != null)
        {
            _multiScoreController.UpdateScoreTextJ2(_currentScoreJ2);
            _multiScoreController.SpawnAddScoreJ2(false);
        }
        else
            Debug.Log("Erreur");
    }

    public void UpdateMalusScore()
    {
        // Uses the same penalty and zero floor as the per-player versions. Passing false asks the
        // controller for the malus marker instead of the positive one.
        _currentScore -= _malusScore;
        
        if (_currentScore < 0) 
            _currentScore = 0;
        
        if (_scoreController != null)
        {
            _scoreController.UpdateScoreText(_currentScore);
            _scoreController.SpawnAddScore(false);
        }
        else
            Debug.Log("Erreur");
    }

    public void UpdateLife()
    {
        // Life is decremented with no lower bound before LifeController redraws it, so
        // LifeController must already be registered.
        _life--;
        LifeController.UpdateLife();
    }

    public void UpdateBurst()
    {
        // Burst and delay both need their controllers registered by the current scene before they
        // are called.
        _burstController.Gain();
    }

    public void ResetDelay()
    {
        DelayController.ResetDelay();
    }
}
