using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Engine.Utils;

/// <summary>
/// Hides hearts from the last array entry down, one per call, and loads the game-over scene once
/// the game manager reports zero lives.
/// </summary>
public class LifeController : MonoBehaviour
{
    [Header("Parameters")]
    [SerializeField]
    private Image[] _lifes;

    [SerializeField]
    private string _sceneGameOver = "InfiniteLoose";

    [Space]
    [Header("Animation")]
    [SerializeField]
    private float _shakeDuration = 0.5f;   // Durée de l'effet de shake
    [SerializeField]
    private float _shakeMagnitude = 10f;   // Magnitude du shake
    [SerializeField]
    private float _fadeDuration = 1f;      // Durée du fade out
    [SerializeField]
    private float _fallDistance = 50f;     // Distance du déplacement vers le bas
    [SerializeField]
    private float _tiltAngle = 30f;        // Angle d'inclinaison vers la droite

    [Space]
    [Header("Debug")]
    [SerializeField]
    private int _currentHeartIndex = 0;
    [SerializeField]
    private bool _canWork = true;

    void Start()
    {
        //Manager
        GameManager.Instance.LifeController = this;

        // Starts at the last heart so lives are lost from the end of the array.
        _currentHeartIndex = _lifes.Length - 1;
    }

    void Update()
    {

    }

    public void UpdateLife()
    {
        // Once every heart is gone the index is -1, so extra calls do nothing.
        if (_currentHeartIndex >= 0 && _canWork)
        {
            AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.HearthFall, 0.8f, 1.2f);

            StartCoroutine(HeartLoseEffect(_lifes[_currentHeartIndex]));
            _currentHeartIndex--;

            // The life count is read from the game manager, which is expected to have decremented
            // it before this call.
            if (GameManager.Instance.Life == 0)
            {
                // Delayed by the shake and fade durations so the last heart has time to fade before
                // the scene changes.
                Invoke("LoadGameOverScene", _shakeDuration + _fadeDuration);
            }
        }
        else if (!_canWork)
        {
            Debug.Log("Work");
        }
    }

    /// <summary>
    /// Input handlers are cleared before the scene change so none point at destroyed objects.
    /// </summary>
    private void LoadGameOverScene()
    {
        InputManager.Instance.Reset();
        SceneManager.LoadScene(_sceneGameOver);
    }
    private IEnumerator HeartLoseEffect(Image heart)
    {
        // Stored as Vector3 so it can be added to the shake and fall offsets; z is always 0 for a
        // UI anchor.
        Vector3 originalPosition = heart.rectTransform.anchoredPosition;  // Utilisation de anchoredPosition pour UI
        Color originalColor = heart.color;

        // Shake
        float elapsedTime = 0f;
        while (elapsedTime < _shakeDuration)
        {
            float offsetX = Random.Range(-_shakeMagnitude, _shakeMagnitude);
            float offsetY = Random.Range(-_shakeMagnitude, _shakeMagnitude);
            heart.rectTransform.anchoredPosition = originalPosition + new Vector3(offsetX, offsetY, 0f);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Remettre l'image à sa position d'origine après le shake
        heart.rectTransform.anchoredPosition = originalPosition;

        // Fade out, descente et balancement
        elapsedTime = 0f;
        float startAlpha = originalColor.a;  // Alpha de départ

        // Calcul des paramètres de descente et balancement
        while (elapsedTime < _fadeDuration)
        {
            // Example: with a fade of 1 s, after 0.25 s the heart is a quarter darker, a quarter
            // transparent and tilted a quarter of the angle.
            float t = elapsedTime / _fadeDuration;  // Interpolation [0,1]

            // Fondu progressif en alpha
            Color newColor = Color.Lerp(originalColor, Color.black, t);
            newColor.a = Mathf.Lerp(startAlpha, 0f, t);
            heart.color = newColor;

            // Descente de l'image
            float offsetY = Mathf.Lerp(0f, -_fallDistance, t);  // La position verticale descend
            // The same offset is applied to x and y, so the heart moves diagonally rather than
            // straight down.
            heart.rectTransform.anchoredPosition = originalPosition + new Vector3(offsetY, offsetY, 0f);

            // Rotation (balancement vers la droite)
            float tilt = Mathf.Lerp(0f, _tiltAngle, t);  // Rotation croissante
            heart.rectTransform.rotation = Quaternion.Euler(0f, 0f, -tilt); // Rotation autour de l'axe Z

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Assurer que l'image est invisible à la fin (et remise à la position d'origine)
        heart.color = new Color(0f, 0f, 0f, 0f);  // Fondu total
        heart.rectTransform.anchoredPosition = originalPosition;  // Retour à la position initiale
        heart.rectTransform.rotation = Quaternion.identity;  // Retour à la rotation initiale
    }
}
