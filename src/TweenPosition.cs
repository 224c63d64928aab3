/*
 * Moves the local position from startPosition to endPosition along animationCurve over duration
 * seconds after each enable, then disables itself, so enabling it again replays the move.
 */
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float duration;
    public Vector3 startPosition;
    public Vector3 endPosition;
    private float _currentDuration;

    private Transform _transform;

    private void Awake()
    {
        _transform = transform;
    }

    private void OnEnable()
    {
        _currentDuration = 0f;
        // Starting from startPosition means any earlier position is overwritten at once.
        _transform.localPosition = startPosition;
    }

    void Update()
    {
        _currentDuration += Time.deltaTime;
        float t = animationCurve.Evaluate(_currentDuration / duration);
        _transform.localPosition = Vector3.Lerp(startPosition, endPosition, t);
        if (_currentDuration >= duration)
        {
            this.enabled = false;
        }
    }
}
