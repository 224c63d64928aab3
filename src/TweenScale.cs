/*
 * Scales the transform from startScale to endScale along animationCurve over duration seconds
 * after each enable. With disableWhenDone off, it keeps updating after duration and evaluates the
 * curve past 1.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float duration;
    public Vector3 startScale;
    public Vector3 endScale;
    private float _currentDuration;

    private Transform _transform;
    public bool disableWhenDone = true;

    private void Awake()
    {
        _transform = transform;
    }

    private void OnEnable()
    {
        _currentDuration = 0f;
        // Snapping to startScale on enable lets the tween replay from the start.
        _transform.localScale = startScale;
    }

    void Update()
    {
        _currentDuration += Time.deltaTime;
        float t = animationCurve.Evaluate(_currentDuration / duration);
        _transform.localScale = Vector3.Lerp(startScale, endScale, t);
        if (_currentDuration >= duration && disableWhenDone)
        {
            this.enabled = false;
        }
    }
}
