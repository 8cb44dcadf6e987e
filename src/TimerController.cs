/*
 * Counts down a game from _timerDuration, writing mm:ss to every timer text on each frame it runs.
 * Counting pauses while GameManager reports a pause. At zero it resets input and loads the score
 * scene.
 */
using Engine.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField] private TextMeshProUGUI[] _timerText;
    [SerializeField] private float _timerDuration = 120f;
    [SerializeField] private string _sceneScore = "TimerScore";
    
    private float _remainingTime;
    private bool _isRunning;

    private void Start()
    {
        _remainingTime = _timerDuration;
        StartTimer();
    }

    private void Update()
    {
        if (_isRunning && !Singleton<GameManager>.Instance.IsInPause)
        {
            UpdateTimer();
        }
    }

    public void StartTimer()
    {
        _isRunning = true;
    }

    public void StopTimer()
    {
        _isRunning = false;
    }

    public void ResetTimer()
    {
        // Resets the time and text but leaves the running flag as it was.
        _remainingTime = _timerDuration;
        UpdateTimerText();
    }

    private void UpdateTimer()
    {
        // Time is clamped at zero so 00:00 is shown, and the scene change happens on the next
        // unpaused frame.
        if (_remainingTime > 0)
        {
            _remainingTime -= Time.deltaTime;

            if (_remainingTime < 0)
            {
                _remainingTime = 0;
            }

            UpdateTimerText();
        }
        else
        {
            _isRunning = false;
            Singleton<InputManager>.Instance.Reset();
            SceneManager.LoadScene(_sceneScore);
        }
    }

    private void UpdateTimerText()
    {
        // For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "02:05".
        int minutes = Mathf.FloorToInt(_remainingTime / 60);
        int seconds = Mathf.FloorToInt(_remainingTime % 60);
        
        for (int i = 0; i < _timerText.Length; i++)
        {
            _timerText[i].text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }
}
