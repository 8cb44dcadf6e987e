/*
 * Drives one on-screen popper: a dimmed image that can show a key prompt and can be popped once.
 * Awake hides the prompt and effect images and applies the configured opacity. ChangeControlImage
 * picks a prompt sprite for a key from the set of the active control scheme. Popped swaps in the
 * popped sprite, plays a pop sound, hides the prompt, starts a short scale-up effect that Update
 * runs, and then calls CheckLinePopper on the LineController's Spawner, so LineController has to
 * be set before Popped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Engine.Utils;

public class PopperController : MonoBehaviour
{

    [Header("Parameters")]
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _poppedSprite;

    [Space][Header("Control")]
    [SerializeField] private Image _controlImage;
    [SerializeField] private Sprite[] _spriteVF;
    [SerializeField] private Sprite[] _spriteVA;

    [Space][Header("Effect")]
    [SerializeField] private Image _popEffect;
    [SerializeField] private Sprite[] _effectSprites;
    /// <summary>
    /// Alpha given to the main image in Awake; ChangeControlImage raises it to 1 once a prompt is
    /// shown.
    /// </summary>
    [SerializeField] private float _opacity = 0.5f;
    /// <summary>
    /// Effect length in seconds; Update also divides by it for the lerp factor.
    /// </summary>
    [SerializeField] private float _delayEffect = 1f;
    [SerializeField] private float _scaleMultiplier = 1.1f;
    bool _activeEffect;
    /// <summary>
    /// Seconds since the effect started; ActiveEffect resets it on each call.
    /// </summary>
    float _timerEffect;

    [Space][Header("Debug")]
    [SerializeField] private bool _isPopped;
    [SerializeField] private LineController _lineController;

    public bool IsPopped { get { return _isPopped; } }
    public Image ControlImage { get { return _controlImage; } }
    public float Opacity { get { return _opacity; } }
    public LineController LineController { get { return _lineController; } set { _lineController = value; } }

    void Awake()
    {
        _popEffect.gameObject.SetActive(false);
        _controlImage.gameObject.SetActive(false);

        ChangeOpacity(_opacity);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (_activeEffect)
        {
            // The effect ends on the first frame the timer exceeds the delay; with a delay of 1 at
            // 60 fps, that happens after 61 frames.
            if (_timerEffect > _delayEffect)
            {
                ActiveEffect(false);
                return;
            }

            // Example: a multiplier of 1.1 and a timer of 0.5 with a delay of 1 give a scale of
            // 1.05.
            _popEffect.GetComponent<RectTransform>().localScale = Vector3.Lerp(Vector3.one, Vector3.one * _scaleMultiplier, _timerEffect / _delayEffect);
            _timerEffect += Time.deltaTime;
        }
    }

    public void ChangeOpacity(float opacity)
    {
        Color color = _image.color;
        color.a = opacity;
        _image.color = color;
    }

    public void Popped()
    {
        // Later calls do nothing, so the sound, effect and spawner check run only once per popper.
        if (!_isPopped)
        {
            _isPopped = true;

            AudioManager.Instance.PlaySoundRandomPitchRandomClip(AudioManager.Instance.Pops, 0.7f, 1.3f);
            _controlImage.gameObject.SetActive(false);
            ActiveEffect(true);
            ChangeImage();
        }
    }

    /// <summary>
    /// Keys map in order A Z E R T Y U I O P Q S D F G H J K L M to indices 0 to 19, so each sprite
    /// array needs at least 20 entries; any other key keeps index 0.
    /// </summary>
    public void ChangeControlImage(EInputActions key)
    {
        int spriteIndex = 0;
        switch (key)
        {
            case EInputActions.A:
                spriteIndex = 0;
                break;

            case EInputActions.Z:
                spriteIndex = 1;
                break;

            case EInputActions.E:
                spriteIndex = 2;
                break;

            case EInputActions.R:
                spriteIndex = 3;
                break;

            case EInputActions.T:
                spriteIndex = 4;
                break;

            case EInputActions.Y:
                spriteIndex = 5;
                break;

            case EInputActions.U:
                spriteIndex = 6;
                break;

            case EInputActions.I:
                spriteIndex = 7;
                break;

            case EInputActions.O:
                spriteIndex = 8;
                break;

            case EInputActions.P:
                spriteIndex = 9;
                break;

            case EInputActions.Q:
                spriteIndex = 10;
                break;

            case EInputActions.S:
                spriteIndex = 11;
                break;

            case EInputActions.D:
                spriteIndex = 12;
                break;

            case EInputActions.F:
                spriteIndex = 13;
                break;

            case EInputActions.G:
                spriteIndex = 14;
                break;

            case EInputActions.H:
                spriteIndex = 15;
                break;

            case EInputActions.J:
                spriteIndex = 16;
                break;

            case EInputActions.K:
                spriteIndex = 17;
                break;

            case EInputActions.L:
                spriteIndex = 18;
                break;

            case EInputActions.M:
                spriteIndex = 19;
                break;
        }

        ChangeOpacity(1f);
        // If the scheme is neither VF nor VA, the sprite stays as it was but the prompt is still
        // shown.
        switch (InputManager.Instance.Controls)
        {
            case EControls.VF:
                _controlImage.sprite = _spriteVF[spriteIndex];
                break;

            case EControls.VA:
                _controlImage.sprite = _spriteVA[spriteIndex];
                break;
        }

        _controlImage.gameObject.SetActive(true);
    }

    private void ChangeImage()
    {
        _image.sprite = _poppedSprite;
        // _isPopped is already true here, because Popped sets it before calling this method.
        LineController.Spawner.CheckLinePopper();
    }

    private void ActiveEffect(bool value)
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // array; a sprite is picked even when the effect is being turned off.
        int randomEffect = Random.Range(0, _effectSprites.Count());

        _popEffect.sprite = _effectSprites[randomEffect];
        _popEffect.gameObject.SetActive(value);
        _timerEffect = 0f;
        _activeEffect = value;
    }
}
