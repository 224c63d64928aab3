/*
 * Fades the SpriteRenderer's colour from startColor to endColor along animationCurve over duration
 * seconds each time the component is enabled, then disables itself. The last frame uses the curve
 * value at a ratio of 1 or more.
 */
using UnityEngine;

public class TweenColor : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float duration;
    public Color startColor;
    public Color endColor;
    private float _currentDuration;

    private SpriteRenderer _sprite;

    private void Awake()
    {
        _sprite = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        _currentDuration = 0f;
        // Snapping to startColor on enable lets the fade replay from the start.
        _sprite.color = startColor;
    }

    void Update()
    {
        _currentDuration += Time.deltaTime;
        float t = animationCurve.Evaluate(_currentDuration / duration);
        _sprite.color = Color.Lerp(startColor, endColor, t);
        if (_currentDuration >= duration)
        {
            this.enabled = false;
        }
    }
}
