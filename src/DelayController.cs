using UnityEngine;
using UnityEngine.UI;
using Engine.Utils;

/// <summary>
/// A countdown that, when it runs out, costs a life and triggers a spawner burst. It stops at zero
/// until ResetDelay is called again.
/// </summary>
public class DelayController : MonoBehaviour
{
    [Header("Parameters")]

    [SerializeField]
    private Image _timerImage;      // Image de remplissage du jeton temporisé

    [SerializeField]
    private float _duration = 20;

    private float _timeRemaining = 0;     // Temps restant actuel

    [SerializeField]
    private Color _startColor = Color.white;    // Couleur au début du timer
    [SerializeField]
    private Color _endColor = Color.red;      // Couleur de fin (quand le timer est presque écoulé)

    void Start()
    {
        //Manager
        GameManager.Instance.DelayController = this;

        ResetDelay();
    }

    void Update()
    {
        if (!GameManager.Instance.IsInPause)
        {
            UpdateDelay();
        }
    }

    #region Methods
    public void ResetDelay()
    {
        _timeRemaining = _duration;
        _timerImage.fillAmount = 1f;   // L'image devient pleine
        _timerImage.color = _startColor;
    }

    private void OnTimerEnd()
    {
        // Action à effectuer lorsque le timer est terminé
        AudioManager.Instance.PlaySoundRandomPitch(AudioManager.Instance.DelayEnd, 0.8f, 1.2f);
        GameManager.Instance.UpdateLife();

        GameManager.Instance.PopperSpawnerController.Burst();
    }
    private void UpdateDelay()
    {
        // Once zero is reached the body is skipped, so OnTimerEnd fires only once per reset.
        if (_timeRemaining > 0)
        {
            // Réduire le temps restant en fonction du temps écoulé
            _timeRemaining -= Time.deltaTime;

            // Mettre à jour la valeur du fill de l'image proportionnellement au temps restant
            float fillAmount = _timeRemaining / _duration;
            _timerImage.fillAmount = fillAmount;

            // Interpoler la couleur en fonction du temps restant
            _timerImage.color = Color.Lerp(_endColor, _startColor, fillAmount);

            // Calculer la fréquence de la pulsation (de plus en plus rapide à mesure que le temps écoule)
            float frequency = Mathf.Lerp(1f, 3f, 1 - fillAmount); // Ajustez les valeurs pour la fréquence

            // Utilisez Mathf.SmoothStep pour rendre la transition plus douce
            float smoothTime = Mathf.SmoothStep(0, 1, Mathf.Abs(Mathf.Sin(Time.time * frequency)));

            // Si le temps restant dépasse 50%, on force l'alpha à 1 (pour éviter la clarté)
            if (fillAmount > 0.5f)
            {
                smoothTime = 1f;  // Force l'alpha à 1 pour que l'effet soit toujours visible
            }

            // Limite l'alpha entre 0.3 et 1 pour ne pas le faire disparaître complètement
            smoothTime = Mathf.Clamp(smoothTime, 0.3f, 1f);
            GameManager.Instance.PopperSpawnerController.AnimationFirstLine(smoothTime);

            // Si le temps est écoulé, arrêter le timer et exécuter l'action de fin
            if (_timeRemaining <= 0)
            {
                _timeRemaining = 0;
                OnTimerEnd();  // Appeler la méthode de fin du timer
            }
        }
    }
    #endregion
}
