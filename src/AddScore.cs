using TMPro;
using UnityEngine;

/// <summary>
/// Floating score label that rises at _speed per second and fades from opaque to transparent over
/// _delay seconds, then destroys itself.
/// </summary>
public class AddScore : MonoBehaviour
{
    private RectTransform _transform;
    private TextMeshProUGUI _text;
    private float _timer;
    /// <summary>
    /// Defaults used unless Init is called, which has to happen before the first Update to affect
    /// the whole animation.
    /// </summary>
    private float _delay = 1.0f;
    private float _speed = 10.0f;

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        _transform = GetComponent<RectTransform>();
        _text = GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Moving first means the label still moves on the frame it is destroyed.
        Move();
        Die();
    }

    /// <summary>
    /// Called when component is initialized
    /// </summary>
    /// <param name="delay">the delay before destroying object</param>
    /// <param name="speed">the speed of the move</param>
    public void Init(float delay, float speed)
    {
        _delay = delay;
        _speed = speed;
    }

    /// <summary>
    /// Called to destroy the object after a delay
    /// </summary>
    private void Die()
    {
        if (_timer > _delay)
        {
            Destroy(gameObject);
        }
        else
        {
            var color = _text.color;
            // Alpha falls linearly with elapsed time. With a delay of 1 and a timer of 0.25, alpha
            // is 0.75. The timer is advanced only after the alpha is set, so the first frame is
            // fully opaque.
            color.a = Mathf.Lerp(1.0f, 0.0f, _timer / _delay);
            _text.color = color;
            _timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Called to make the object moving
    /// </summary>
    private void Move()
    {
        // Converting to Vector2 and back sets the z position to 0.
        var pos = (Vector2)_transform.position;
        pos.y += _speed * Time.deltaTime;
        _transform.position = pos;
    }
}
